/*
 * Base for tile rows; it marks a tile as laizi when MJHelper.LaiziList holds its value.
 */
using UnityEngine;

// 牌列的基类
public class PaiArr : MonoBehaviour
{
    // 赖子牌加上赖子标记
    protected void setLaiziFlgToPai(Majiang mj)
    {
        mj.IsLaizi = MJHelper.LaiziList.Contains(mj.PaiVal);
    }
}
