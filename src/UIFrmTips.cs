/*
 * Shows one tip label, with text chosen by a type code, and can hide it after a delay. Type 1 sets
 * ispaidui, which blocks the timed hide until a type 2 tip clears it. Types 3 and 4 leave the flag
 * as it is, and an unknown type shows the label with its previous text.
 */
using UnityEngine;
using System.Collections;

public class UIFrmTips : MonoBehaviour {
    UILabel lbTip;
    static UIFrmTips self = null;
    bool ispaidui=false;
    public static UIFrmTips Self{
        get { return self; }
    }
	void Start () {
        if (self == null)
        {
            self = this;
            
        }
        lbTip = gameObject.transform.FindChild("lbTip").GetComponent<UILabel>();
        HideTip();
	}

    public void ShowTip(int type, float time)
    {

        gameObject.SetActiveRecursively(true);
        if (type == 1)
        {
            ispaidui = true;
            lbTip.text = GameString.cnString.Tp_paidui;
        }
        else if (type == 2)
        {
            ispaidui = false;
            lbTip.text = GameString.cnString.Tp_likai;
        }
        else if (type == 3)
        {
            lbTip.text = GameString.cnString.Tp_wait;
        }
        if (type == 4)
        {
            lbTip.text = GameString.cnString.gametip_exitDesk;
        }
        // An earlier tip's timer is stopped so that it does not hide this tip.
        StopAllCoroutines();
        if (time > 0)
        {
            StartCoroutine(Hide(time));
        }
    }

    IEnumerator Hide(float tm)
    {
        yield return new WaitForSeconds(tm);
        // A tip shown while ispaidui is set stays up until HideTip is called.
        if (!ispaidui)
        {
            HideTip();
        }
    }

    public void HideTip()
    {
        gameObject.SetActiveRecursively(false);
    }
}
