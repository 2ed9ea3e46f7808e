/*
 * Shows the claim buttons for the local player and sends the chosen operation. CheckOper waits
 * while MJHelper is asking about a win, then shows one button per kind of option in
 * MJHelper.CurrOper, plus pass. It may also start an 8-second countdown whose expiry comes back
 * through DaojishiOver as a pass. When there are several chi or gang options, a selection panel at
 * OperBtns[5] lists their tiles, and each tile's Owner holds its index in CurrOper. flgSendGuo,
 * set on each CheckOper call, decides whether a pass is also sent to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIOperHelper : MonoBehaviour {

    /// <summary>
    /// Indices 0 to 4 are the chi, peng, gang, hu and pass buttons as ShowOper uses them; index 5
    /// is the selection panel read in Start.
    /// </summary>
    public Transform[] OperBtns;//chi peng gang hu guo opers
    public UILabel zhaHuAni;

    static UIOperHelper self = null;
    /// <summary>
    /// Copied from the CheckOper argument; when false, passing only hides the buttons and sends no
    /// OPER_GUO.
    /// </summary>
    bool flgSendGuo = false;
    UISprite[] operKuangArr = new UISprite[2];
    Majiang[] operPaiArr;
    /// <summary>
    /// Step between shown buttons, counted leftwards from the pass button.
    /// </summary>
    readonly Vector3 Offset = new Vector3(-80, 0, 0);
    public static UIOperHelper Self
    {
        get { return self; }
    }
	void Start () {
        UIPad.initScreenEvents+=new InitScreen(UIPad_initScreenEvents);
        if (self == null)
        {
            self = this;
            
        }
        // Start reads the selection panel's tiles and two backing sprites, so OperBtns needs at
        // least six entries.
        operPaiArr = OperBtns[5].GetComponentsInChildren<Majiang>();
        operKuangArr[0] = OperBtns[5].FindChild("back1").GetComponent<UISprite>();
        operKuangArr[1] = OperBtns[5].FindChild("back2").GetComponent<UISprite>();
        zhaHuAni.gameObject.SetActiveRecursively(false);
        // These are static events, so they keep calling this instance until OnDestroy removes the
        // handlers.
        Majiang.uipaiClick += new paiEvents(Majiang_paiClick);
        Majiang.uipaiMouseIn += new paiEvents(Majiang_uipaiMouseIn);
        Majiang.uipaiMouseOut += new paiEvents(Majiang_uipaiMouseOut);
        Hide();
	}
    // 场景销毁时取消订阅
    void OnDestroy()
    {
        UIPad.initScreenEvents -= new InitScreen(UIPad_initScreenEvents);
        Majiang.uipaiClick -= new paiEvents(Majiang_paiClick);
        Majiang.uipaiMouseIn -= new paiEvents(Majiang_uipaiMouseIn);
        Majiang.uipaiMouseOut -= new paiEvents(Majiang_uipaiMouseOut);
    }
    void UIPad_initScreenEvents(ScreenType stype)
    {
        switch (stype)
        {
            case ScreenType.Ratio_16x9:
            case ScreenType.Ratio_5x3:
            case ScreenType.Ratio_16x10:
            case ScreenType.Ratio_3x2:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
            case ScreenType.Ratio_4x3:
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            default:
                break;
        }
    }

    void Majiang_paiClick(Majiang mj)
    {
        // ShowOperSelect set mj.Owner to the option's index in CurrOper, so the clicked tile picks
        // that option.
        GameMsg.Self.SendMsg_4_21(MJHelper.CurrOper[mj.Owner].Oper, MJHelper.CurrOper[mj.Owner].Pai);
        // Passed false, as on mouse-out, to undo the true passed on mouse-in.
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
        Hide();
    }
    void Majiang_uipaiMouseIn(Majiang mj)
    {
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, true);
    }

    void Majiang_uipaiMouseOut(Majiang mj)
    {
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
    }

    public void CheckOper(bool flgdachu)
    {
        StartCoroutine(checkOper(flgdachu));
    }

    public void DaojishiOver()
    {
        sm_guo_click();
    }

    IEnumerator checkOper(bool flgdachu)
    {
        // Each yield resumes one frame later; the extra yield after the loop adds one more frame
        // before CurrOper is read.
        while (MJHelper.IsAskingHu)
        {
            yield return 3;
        }
        yield return 3;
        flgSendGuo = flgdachu;
        List<OPERRet> ret = MJHelper.CurrOper;
        // Buttons appear only when options exist; otherwise a pass is sent at once if flgSendGuo
        // is set, and nothing happens if it is not.
        if (ret.Count > 0)
        {
            ShowOper(ret);
            // The countdown starts only while the player cannot discard; when its operation 1
            // timer expires, it calls DaojishiOver here.
            if (!GameRun.Self.playerHandsPai.CanChupai)
            {
                UIDaojishi.Self.ShowOper(1, 8);
            }
        }
        else if (flgSendGuo)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }
    }

    void ShowOper(List<OPERRet> ret)
    {
        bool[] flgShow = new bool[5];
        if (ret.Count > 0)
        {
            SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);
            // The pass button is always offered alongside any option; OPER_BUHUA, OPER_TING and
            // OPER_JIABEI set no flag.
            flgShow[4] = true;
            foreach (OPERRet oper in ret)
            {
                switch (oper.Oper)
                {
                    case PaiOper.OPER_BUHUA:
                        
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                        flgShow[0] = true;
                        break;
                    case PaiOper.OPER_PENG:
                        flgShow[1] = true;
                        break;
                    case PaiOper.OPER_AGANG:
                    case PaiOper.OPER_BGANG:
                    case PaiOper.OPER_MGANG:
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                        flgShow[2] = true;
                        break;
                    case PaiOper.OPER_TING:
                        break;
                    case PaiOper.OPER_JIABEI:
                        break;
                    case PaiOper.OPER_HU:
                        SoundHelper.Self.PlaySound("btnHu", SoundType.uiSound);
                        flgShow[3] = true;
                        break;
                    default:
                        break;
                }
            }
            int idx = 0;
            // Walks from pass down to chi, so pass sits at x 0 and each later shown button sits 80
            // further left. With peng and hu offered, pass is at 0, hu at -80 and peng at -160.
            for (int i = 4; i > -1; i--)
            {
                if (flgShow[i])
                {
                    OperBtns[i].localPosition = Offset * idx++;
                    OperBtns[i].gameObject.SetActiveRecursively(true);
                }
            }
        }
    }

    public void Hide()
    {
        // Covers every entry, including the selection panel at index 5.
        foreach (Transform obj in OperBtns)
        {
            obj.gameObject.SetActiveRecursively(false);
        }
    }

    void sm_chi_click()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> selchis = new List<int>();
            for (int i = 0; i < ret.Count;i++ )
            {
                if (ret[i].Oper == PaiOper.OPER_CHI_L
                    || ret[i].Oper == PaiOper.OPER_CHI_M
                    || ret[i].Oper == PaiOper.OPER_CHI_R)
                {
                    selchis.Add(i);
                }
            }
            // Several chi options open the tile selection, one is sent directly, and none leaves
            // the buttons as they are.
            if (selchis.Count > 1)
            {
                ShowOperSelect(selchis, true);
            }
            else if (selchis.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(ret[selchis[0]].Oper, ret[selchis[0]].Pai);
                Hide();
            }
        }
    }

    void sm_peng_click()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            // Only the first peng entry is sent; the buttons are hidden even when none is found.
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    GameMsg.Self.SendMsg_4_21(ret[i].Oper, ret[i].Pai);
                    break;
                }
            }
        }
        
        Hide();
    }

    void sm_gang_click()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> gangidxs = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_LAIZIG
                    || ret[i].Oper == PaiOper.OPER_BGANG
                    || ret[i].Oper == PaiOper.OPER_AGANG
                    || ret[i].Oper == PaiOper.OPER_PIZI
                    || ret[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangidxs.Add(i);
                }
            }
            // Same rule as chi: more than one gang opens the selection, with one tile per option.
            if (gangidxs.Count > 1)
            {
                ShowOperSelect(gangidxs, false);
            }
            else if (gangidxs.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(ret[gangidxs[0]].Oper, ret[gangidxs[0]].Pai);
                Hide();
            }
        }
    }
    
    void sm_hu_click()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        bool flgzhaHu = false;
        int huidx = 0;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_HU)
                {
                    // With MJHelper.flgIsZahu set, the hu is not sent; only the floating label
                    // animation plays.
                    if (!MJHelper.flgIsZahu)
                    {
                        GameMsg.Self.SendMsg_4_21(ret[i].Oper, ret[i].Pai);
                    }
                    else
                    {
                        zhaHuAni.gameObject.SetActiveRecursively(true);
                        StartCoroutine(playZhahuAni());
                        flgzhaHu = true;
                        huidx = i;
                    }
                    break;
                }
            }
        }
        // Hide runs first, so the ShowOper call below starts from a cleared set of buttons.
        Hide();
        if (flgzhaHu)
        {
            // Removes the false hu entry from the shared CurrOper list, so the remaining options are
            // shown again.
            ret.RemoveAt(huidx);
            // With no option left, the turn ends as a pass: it is sent only when flgSendGuo is
            // set, and the countdown is hidden either way.
            if(ret.Count==0)
            {
                if (flgSendGuo)
                {
                    GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
                }
                UIDaojishi.Self.Hide();
            }
            else
            {
                ShowOper(ret);
            }
        }
    }

    void sm_guo_click()
    {
        // Acts only while the pass button is shown, so a countdown that expires after the buttons
        // were hidden does nothing.
        if (OperBtns[4].gameObject.active)
        {
            // The countdown is hidden only when this panel started it with operation 1.
            if (UIDaojishi.Self.currOperType  == 1)
            {
                UIDaojishi.Self.Hide();
            }
            if(flgSendGuo)
	        {
		        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
	        }
            Hide();
        }
    }

    void sm_chi_MouseIn()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> selchis = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_CHI_L
                    || ret[i].Oper == PaiOper.OPER_CHI_M
                    || ret[i].Oper == PaiOper.OPER_CHI_R)
                {
                    selchis.Add(i);
                }
            }
            // Hover highlights only an unambiguous choice; several chi options wait for the
            // selection panel.
            if (selchis.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[selchis[0]].Pai, ret[selchis[0]].Oper, true);
            }
        }
    }

    void sm_peng_MouseIn()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            // Unlike the click, hover highlights every peng entry, not just the first.
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[i].Pai, ret[i].Oper, true);
                }
            }
        }

    }

    void sm_gang_MouseIn()
    {
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> gangidxs = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_LAIZIG
                    || ret[i].Oper == PaiOper.OPER_BGANG
                    || ret[i].Oper == PaiOper.OPER_AGANG
                    || ret[i].Oper == PaiOper.OPER_PIZI
                    || ret[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangidxs.Add(i);
                }
            }
            if (gangidxs.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[gangidxs[0]].Pai, ret[gangidxs[0]].Oper, true);
            }
        }
    }

    void sm_Btn_MouseOut()
    {
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
    }

    void ShowOperSelect(List<int> idxs,bool isChi)
    {
        float distancePai = 45;
        float distanceBack = 5;
        float currx;
        // Chi, peng and gang buttons are hidden while the selection shows; hu and pass stay
        // visible.
        for(int i=0;i<3;i++)
        {
            OperBtns[i].gameObject.SetActiveRecursively(false);
        }
        HideOperSelect();
        List<OPERRet> ret = MJHelper.CurrOper;
        if (isChi)
        {
            // operPaiArr needs at least three tiles per option. Tiles are placed from the last
            // used index leftwards, starting at x -40, 45 apart, with 5 more between groups. With
            // two options, tiles 5, 4 and 3 sit at -40, -85 and -130, tiles 2, 1 and 0 at -180,
            // -225 and -270, and currx ends at -320.
            int paiidx = idxs.Count * 3 - 1;
            currx = -40;
            for (int i = 0; i < idxs.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    operPaiArr[paiidx].transform.localPosition = new Vector3(currx, 0, 0);
                    operPaiArr[paiidx--].Visible = true;
                    currx -= distancePai;
                }
                currx -= distanceBack;
            }
            for (int i = 0; i < idxs.Count; i++)
            {
                // Group i fills tiles 3i to 3i+2 with Pai, Pai+1 and Pai+2, so the leftmost group
                // shows option idxs[0], rising from left to right.
                byte paival = ret[idxs[i]].Pai;

                operPaiArr[i * 3].PaiVal = paival;
                operPaiArr[i * 3].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 1].PaiVal = (byte)(paival + 1);
                operPaiArr[i * 3 + 1].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 2].PaiVal = (byte)(paival + 2);
                operPaiArr[i * 3 + 2].Owner = (byte)idxs[i];
            }
        }
        else
        {
            // Gang shows one tile per option, 50 apart; with two options, tile 1 is at -40, tile 0
            // at -90, and currx ends at -140.
            int paiidx = idxs.Count - 1;
            currx = -40;
            for (int i = 0; i < idxs.Count; i++)
            {
                operPaiArr[paiidx].transform.localPosition = new Vector3(currx, 0, 0);
                operPaiArr[paiidx--].Visible = true;
                currx -= distancePai + distanceBack;
            }
            for (int i = 0; i < idxs.Count; i++)
            {
                operPaiArr[i].PaiVal = ret[idxs[i]].Pai;
                operPaiArr[i].Owner = (byte)idxs[i];
            }
        }
        // Only the panel object itself is switched on here; the tiles were made visible above, and
        // the backing sprites follow.
        OperBtns[5].gameObject.active = true;
        // Backing widths follow the row: for currx -320, the outer sprite is 310 wide and the
        // inner one 290.
        operKuangArr[0].transform.localScale = new Vector3(-currx - 10, 90, 1);
        operKuangArr[0].transform.gameObject.active = true;
        operKuangArr[1].transform.localScale = new Vector3(-currx - 30, 70, 1);
        operKuangArr[1].transform.gameObject.active = true;
        // Adds five more seconds for choosing, but only if a countdown is running.
        UIDaojishi.Self.ShowOperAddTime(5);
    }

    void HideOperSelect()
    {
        OperBtns[5].gameObject.SetActiveRecursively(false);
    }

    IEnumerator playZhahuAni()
    {
        float passTime = 0;
        float beginTime = Time.time;
        float exptime = 1.5f;
        Vector3 begpos = new Vector3(-60, 40, 0);
        Vector3 endpos = new Vector3(-60, 250, 0);
        Color bcol = new Color32(255, 177, 0, 255);
        Color ecol = new Color32(255, 177, 0, 0);
        Color bcol2 = new Color32(255, 27, 0, 255);
        Color ecol2 = new Color32(255, 27, 0, 0);
        // Over 1.5 s the label rises from y 40 to 250 while both gradient colours fade from alpha
        // 255 to 0; at 0.75 s it is at y 145 and about half faded. Lerp clamps its factor, so the
        // last frame past 1.5 s lands on the end values.
        while (passTime < exptime)
        {
            passTime = Time.time - beginTime;
            float tmpval = passTime / exptime;
            zhaHuAni.transform.localPosition = Vector3.Lerp(begpos, endpos, tmpval);
            zhaHuAni.bColor = Color.Lerp(bcol, ecol, tmpval);
            zhaHuAni.eColor = Color.Lerp(bcol2, ecol2, tmpval);
            yield return 3;
  
        }
        // sm_hu_click reactivates the label before each run.
        zhaHuAni.gameObject.SetActiveRecursively(false);
    }

}
