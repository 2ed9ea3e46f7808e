/*
 * Spawns and places table effects from a prefab array indexed by EffectNameIndex, and exposes the
 * first started instance through the static Self. Start swaps the Dachu slot for one hidden scene
 * instance. ShowCurrDachu and HideCurrDachu then move and toggle that instance. Operation and
 * timed effects create new copies that Destroy removes after a delay. Start must run before either
 * Dachu method uses that slot.
 */
using UnityEngine;

public class EffectHelper : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of EffectNameIndex; after Start the Dachu slot holds a live
    /// instance, not a prefab.
    /// </summary>
    public GameObject[] prfEffect;
    /// <summary>
    /// Per-player spawn anchors indexed by the local playerIndex passed to ShowOperEffect.
    /// </summary>
    public Transform[] KeyPoint;

    static EffectHelper self = null;

    public static EffectHelper Self
    {
        get { return self; }
    }

    void Start()
    {
        // Only the first instance to start becomes Self; later instances leave it unchanged.
        if (self == null)
        {
            self = this;
        }

        int i = (int)EffectNameIndex.Dachu;
        // The prefab reference is overwritten with one reusable instance, so showing the marker
        // moves this object instead of creating new ones.
        prfEffect[i] = Instantiate(prfEffect[i]) as GameObject;
        prfEffect[i].SetActiveRecursively(false);
    }
        
    // 播放指定玩家的指定操作（吃碰杠）
    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        // Operations that map to no effect leave this at -1, so nothing is spawned for them.
        int index = -1;
        switch (oper)
        {            
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                index = (int)EffectNameIndex.Chi;
                break;
            case PaiOper.OPER_PENG:
                index = (int)EffectNameIndex.Peng;
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                index = (int)EffectNameIndex.Gang;
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                index = (int)EffectNameIndex.Hu;
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
            default:
                break;
        }

        if (index > 0)
        {
            // 在指定玩家指定位置播放指定的特效；1.5秒播放完毕删除特效
            GameObject go = Instantiate(prfEffect[index], KeyPoint[playerIndex].position, KeyPoint[playerIndex].rotation) as GameObject;
            GameObject.Destroy(go, 1.5f);
        }
    }

    // 显示当前打出的牌
    public void ShowCurrDachu(Transform trans)
    {
        int i = (int)EffectNameIndex.Dachu;

        prfEffect[i].SetActiveRecursively(true);
        // Re-parenting and then resetting local position, rotation and scale snaps the marker onto
        // trans wherever it sat before.
        prfEffect[i].transform.parent = trans;
        prfEffect[i].transform.localPosition = Vector3.zero;
        prfEffect[i].transform.localScale = new Vector3(1f, 1f, 1f);
        prfEffect[i].transform.localRotation = Quaternion.identity;
    }

    // 隐藏当前打出的牌
    public void HideCurrDachu()
    {
        int i = (int)EffectNameIndex.Dachu;
        prfEffect[i].SetActiveRecursively(false);       
    }

    // 显示特效
    public void ShowEffect(EffectNameIndex eff, Transform trans, float time)
    {
        int i = (int)eff;
        // A time of zero or less spawns nothing.
        if (time > 0)
        {
            // The copy takes trans's world position with no rotation and is not parented, so it
            // does not follow trans afterwards.
            GameObject go = Instantiate(prfEffect[i], trans.position, Quaternion.identity) as GameObject;
            GameObject.Destroy(go, time);
        }
    }
}
