/*
 * Builds and plays the end-of-hand score screen. RETSuanfen holds one hand's result: tile lists,
 * four per-seat strings and flags, and a hu name that SetHutype assembles from bit masks.
 * AddAniString fills parallel per-seat label lists. UISuanfen caches its child tiles, labels and
 * sprites in Start. ShowSuanfen then runs a coroutine that clears the panel, reveals the winner's
 * entries one by one, fills the other seats, shows cap and bao sprites and rolls each score with
 * numberAni. After a wait it toggles the panel through the score event and passes control back to
 * the game flow. UISysTime shows the local clock, refreshed every minute.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RETSuanfen
{
    /// <summary>
    /// Bit masks tested against hutype0 in SetHutype.
    /// </summary>
    const long HFO_WIN = 0x00008000L;   /* 自摸			*/
    const long HFO_FYS = 0x00000040L;	/* 番一色 		*/
    const long HFO_QQR = 0x00000020L;	/* 全求人		*/
    const long HFO_JYS = 0x00000010L;	/* 将一色 		*/
    const long HFO_PPH = 0x00000004L;	/* 碰碰胡 		*/
    const long HFO_PH = 0x00000001L;	/* 偏胡			*/


    /// <summary>
    /// Bit masks tested against hutype1 in SetHutype.
    /// </summary>
    const long YINGHU = 0x80000000L; //硬胡
    const long ZIMO = 0x40000000L; //自摸
    const long DIANPAO = 0x20000000L;
    const long GANGKAI = 0x10000000L; //杠开
    const long HAIDILAO = 0x08000000L; //海底捞月
    const long QIANGGANG = 0x04000000L; //抢杠
    const long BUHUA = 0x02000000L; //补花
    /// <summary>
    /// Shares its value with HFO_PH but is tested against hutype1, while HFO_PH is tested against
    /// hutype0, so the two do not collide.
    /// </summary>
    const long HFO_QYS = 0x00000001L;   /*清一色 */
    string huname;      //胡牌类型
    /// <summary>
    /// playSuanfenAni reads hands, cpg and buhua by the index of each UI tile slot, so each list
    /// must be at least as long as its Majiang list. A value of 0 leaves the slot hidden.
    /// </summary>
    public List<byte> hands;
    public List<byte> cpg;
    public List<byte> buhua;
    /// <summary>
    /// Each entry n turns cpg slots 4n, 4n+1 and 4n+2 face down, so cpg is laid out in blocks of
    /// four.
    /// </summary>
    public List<byte> Anindex=new List<byte>();
    public string Caifubeilv;
    /// <summary>
    /// Per-seat arrays indexed 0 to 3; playSuanfenAni reads all four entries.
    /// </summary>
    public string[] userNames = new string[4];
    public string[] jishu = new string[4];
    /// <summary>
    /// ani0 and ani1 stay parallel: entry j of each fills Label0 and Label1 of item uiFen j for
    /// that seat, and each seat has eight such items.
    /// </summary>
    public List<string>[] ani0 = new List<string>[4];
    public List<string>[] ani1 = new List<string>[4];
    public string[] chumen = new string[4];
    public string[] defen = new string[4];
    public long[] defenlong=new long[4];
    /// <summary>
    /// 0 shows no cap sprite. 4 uses a 64x64 sprite and any other positive value a 64x32 one, named
    /// "fding" plus the number.
    /// </summary>
    public byte[] fengdingLv=new byte[4];
    public bool[] isdafei=new bool[4];
    /// <summary>
    /// Only SetHutype sets these flags, and only to true; they are never cleared on an existing
    /// instance.
    /// </summary>
    public bool XiaoPihu = false;
    public bool Yinghu = false;
    public byte WinnerIndex;
    /// <summary>
    /// The value 4 means no seat; any other value is used directly as an index into fengdingImg.
    /// </summary>
    public int baohuIndex;
    /// <summary>
    /// Creates every per-seat list up front so AddAniString and playSuanfenAni can add to and read
    /// them without null checks.
    /// </summary>
    public RETSuanfen()
    {
        for (int i = 0; i < 4;i++ )
        {
            ani0[i] = new List<string>();
            ani1[i] = new List<string>();
        }
    }
    public string HuName
    {
        get { return huname; }
    }

    /// <summary>
    /// Records only when type is 1. It appends to ani0 and ani1 together to keep them aligned. For
    /// example, val 3 stores "3" plus Sf_fan, and val 0 stores an empty string that still takes the
    /// slot.
    /// </summary>
    public void AddAniString(byte idx,string name,int val,byte type)
    {
        if (type == 1)
        {
            ani0[idx].Add(name);
            if (val > 0)
            {
                ani1[idx].Add(val.ToString() + GameString.cnString.Sf_fan);
            }
            else
            {
                ani1[idx].Add(string.Empty);
            }
        }
    }

    /**
    *
    *     结算时台面显示的胡牌种类
    *
    *@param hutype0		longlong	胡牌类型
    *@param hutype1		longlong	胡牌类型1
    *@param hutype2		longlong	胡牌类型2
    */
    public void SetHutype(long hutype0, long hutype1, long hutype2)
    {
        // Reset first so a repeated call does not append to the previous name.
        huname = string.Empty;
        if ((hutype0 & HFO_FYS) > 0)
        {
            huname = GameString.cnString.Hu_FengYiSe;
        }
        else if ((hutype0 & HFO_JYS) > 0L)
        {
            huname = GameString.cnString.Hu_JiangYiSe;
        }
        else if ((hutype1 & HFO_QYS) > 0L)
        {
            huname = GameString.cnString.Hu_QingYiSe;
        }

        if ((hutype0 & HFO_PPH) > 0)
        {
            huname += GameString.cnString.Hu_PengPengHu;
        }

        if ((hutype0 & HFO_QQR) > 0)
        {
            huname += GameString.cnString.Hu_QuanQiuRen;
        }
        else if ((hutype1 & HAIDILAO) > 0)
        {
            huname += GameString.cnString.Hu_HaiDiLao;
        }
        else if ((hutype1 & GANGKAI) > 0)
        {
            huname += GameString.cnString.Hu_GangKai;
        }

        // PiHu is added only when every earlier test failed. QIANGGANG comes after, so hutype0 =
        // HFO_PH with hutype1 = QIANGGANG gives PiHu + QiangGang and sets XiaoPihu.
        if (huname.Equals(string.Empty))
        {
            if ((hutype0 & HFO_PH) > 0)
            {
                huname += GameString.cnString.Hu_PiHu;
                XiaoPihu = true;
            }
        }
        if ((hutype1 & QIANGGANG) > 0)
        {
            huname += GameString.cnString.Hu_QiangGang;
        }

        // YINGHU adds no text to huname and only raises the flag.
        if ((hutype1 & YINGHU) > 0)
        {
            Yinghu = true;
        }
    }
}

/// <summary>
/// Unity component for the score panel; the first instance to run Start becomes Self.
/// </summary>
public class UISuanfen : PaiArr
{
    private UIPanel frmPanel;		//算分界面

    private List<Majiang> handarr = new List<Majiang>();  //手牌
    private List<Majiang> cpgarr = new List<Majiang>();  //吃碰杠牌牌
    private List<Majiang> buhuarr = new List<Majiang>();  //补花牌
    private UILabel HuName;  //胡牌类型
    private UILabel Caifu;  //彩福
    private UILabel[] userName = new UILabel[4];  //用户名
    private UILabel[] jibenfen = new UILabel[4];  //基本分

    /// <summary>
    /// For each seat, these three lists hold eight entries at the same index j, all taken from
    /// child uiFen j.
    /// </summary>
    private List<Transform>[] aniItems = new List<Transform>[4];  //吃碰-杠-暗杠-碰杠-番等动画
    private List<UILabel>[] anilb0 = new List<UILabel>[4];  //自摸等动画
    private List<UILabel>[] anilb1 = new List<UILabel>[4];  //碰杠-番着等动画

    private UILabel[] chumen = new UILabel[4];  //出门
    private UILabel[] defen = new UILabel[4];  //得分
    private UISprite[] fengdingImg=new UISprite[4];  //封顶
    private UISprite[] dafei=new UISprite[4];  //大非
    /// <summary>
    /// The b/e pairs go to a label's bColor and eColor, with separate winner and loser variants for
    /// each column.
    /// </summary>
    private Color32 bhuColor = new Color32(0xFF, 0xEF, 0x8F, 0xFF);  //黄色               
    private Color32 ehuColor = new Color32(0x0a, 0xFF, 0x98, 0xFF);

    private Color32 bwinnick = new Color32(0xb7, 0xfe, 0xff, 0xff);  //用户名-赢家
    private Color32 ewinnick = new Color32(0xb7, 0xff, 0xff, 0xff);
    private Color32 bwinjiben = new Color32(0xf9, 0xff, 0x1d, 0xff);  //基本分-赢家
    private Color32 ewinjiben = new Color32(0xff, 0x5b, 0x00, 0xff);
    private Color32 bwinkaikou = new Color32(0xff, 0xf4, 0x37, 0xff);  //开口-赢家--【碰】【杠】-暗杠-【暗杠】-番
    private Color32 ewinkaikou = new Color32(0xff, 0x9b, 0x00, 0xff);
    private Color32 bwinchumen = new Color32(0xff, 0xfb, 0x00, 0xff);  //出门-赢家
    private Color32 ewinchumen = new Color32(0xff, 0x5b, 0x00, 0xff);
    private Color32 bwindefen = new Color32(0xff, 0xb1, 0x00, 0xff);  //得分-赢家
    private Color32 ewindefen = new Color32(0xff, 0xf1, 0x00, 0xff);

    private Color32 blosenick = new Color32(0xb7, 0xfe, 0xff, 0xff);  //用户名-输家
    private Color32 elosenick = new Color32(0xb7, 0xff, 0xff, 0xff);
    private Color32 blosejiben = new Color32(0xcf, 0xfb, 0xff, 0xff);  //基本分-输家
    private Color32 elosejiben = new Color32(0x56, 0xff, 0xff, 0xff);
    private Color32 blosekaikou = new Color32(0xcf, 0xfb, 0xff, 0xff);  //开口-输家【吃碰】-【杠】-【暗杠】
    private Color32 elosekaikou = new Color32(0x56, 0xff, 0xff, 0xff);
    private Color32 blosechumen = new Color32(0x00, 0xa9, 0xff, 0xff);  //出门-输家
    private Color32 elosechumen = new Color32(0x00, 0x5f, 0xff, 0xff);
    private Color32 blosedefen = new Color32(0x00, 0xca, 0xff, 0xff);  //得分-输家
    private Color32 elosedefen = new Color32(0x72, 0xca, 0xff, 0xff);

    private static UISuanfen self = null;
    public static UISuanfen Self
    {
        get { return self; }
    }
    public Transform Centertrans;
    /// <summary>
    /// All lookups use FindChild or GetComponent, so a renamed child makes Start throw before the
    /// score event is subscribed at the end.
    /// </summary>
    private void Start()
    {
        UIPad.initScreenEvents += UIPad_initScreenEvents;
        GameString.Init();
        if (self == null)
        {
            self = this;
        }

        // Slot order comes from GetComponentsInChildren, and that order decides which entry of
        // sf.hands, sf.cpg or sf.buhua each tile shows.
        FindTransform("HandPai", handarr);   //手牌
        FindTransform("CpgPai", cpgarr);    //吃碰杠
        FindTransform("Buhuapai", buhuarr);  //补花

        //计算显示相关
        HuName = gameObject.transform.FindChild("huName").GetComponent<UILabel>();
        Caifu = gameObject.transform.FindChild("caifu").GetComponent<UILabel>();
        Transform[] users = new Transform[4];
        // Fills users[0..3] from the children user0 to user3.
        FindTransform(users);

        for (int i = 0; i < users.Length; i++)
        {
            userName[i] = users[i].FindChild("lbname").GetComponent<UILabel>();
            jibenfen[i] = users[i].FindChild("lbjifen").GetComponent<UILabel>();
            chumen[i] = users[i].FindChild("lbchumen").GetComponent<UILabel>();
            defen[i] = users[i].FindChild("lbdefen").GetComponent<UILabel>();
            fengdingImg[i] = users[i].FindChild("zhang").GetComponent<UISprite>();
            dafei[i] = users[i].FindChild("dafei").GetComponent<UISprite>();
            dafei[i].enabled = false;


            // Each seat needs children uiFen0 to uiFen7, and each of those needs Label0 and
            // Label1.
            Transform[] trans = new Transform[8];
            aniItems[i] = new List<Transform>();
            anilb0[i] = new List<UILabel>();
            anilb1[i] = new List<UILabel>();
            for (int j = 0; j < trans.Length; j++)
            {
                string findTran = "uiFen" + j;
                trans[j] = users[i].FindChild(findTran).GetComponent<Transform>();
                aniItems[i].Add(trans[j]);
                UILabel tmpLab0 = aniItems[i][j].FindChild("Label0").GetComponent<UILabel>();
                anilb0[i].Add(tmpLab0);

                UILabel tmpLab1 = aniItems[i][j].FindChild("Label1").GetComponent<UILabel>();
                anilb1[i].Add(tmpLab1);
            }
        }

        frmPanel = transform.GetComponent<UIPanel>();
        frmAniItween = transform.GetComponent<UITweener>();
        foreach (Majiang mj in handarr)
        {
            mj.Visible = false;
        }
        foreach (Majiang mj in cpgarr)
        {
            mj.Visible = false;
        }
        foreach (Majiang mj in buhuarr)
        {
            mj.Visible = false;
        }
        // Plays the panel tween backwards at startup; playSuanfenAni later plays it forwards.
        frmAniItween.Play(false);

        // The score event and the screen event are both unsubscribed in OnDestroy.
        MessageLogic.event_Score += MessageLogic_event_Score;
    }

    // 场景销毁时取消订阅
    void OnDestroy()
    {
        UIPad.initScreenEvents -= UIPad_initScreenEvents;
        MessageLogic.event_Score -= MessageLogic_event_Score;
    }

    /// <summary>
    /// Shrinks Centertrans to 0.9 for the listed wide ratios and 0.8 for 4:3; any other ratio keeps
    /// its current scale.
    /// </summary>
    void UIPad_initScreenEvents(ScreenType stype)
    {
        switch (stype)
        {
            case ScreenType.Ratio_16x9:
            case ScreenType.Ratio_5x3:
            case ScreenType.Ratio_16x10:
            case ScreenType.Ratio_3x2:
                Centertrans.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                break;
            case ScreenType.Ratio_4x3:
                Centertrans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stays false until the first full score sequence finishes, so earlier score events are
    /// ignored.
    /// </summary>
    private bool flgHaveZhanji = false;
    /// <summary>
    /// Each accepted call plays the tween in the direction held in currFrmState and then flips it.
    /// After playSuanfenAni sets the state to false, the first call plays backwards and the next
    /// plays forwards.
    /// </summary>
    void MessageLogic_event_Score(bool boo)
    {
        if (flgHaveZhanji)
        {
            frmAniItween.Play(currFrmState);
            currFrmState = !currFrmState;
        }
    }

    /// <summary>
    /// Acts only while currFrmState is false and goes through the same gate, so it does nothing
    /// before flgHaveZhanji is set.
    /// </summary>
    void sm_close_click()
    {
        if (!currFrmState)
            MessageLogic_event_Score(false);
    }
    private UITweener frmAniItween;
    private bool currFrmState = false;  //当前窗体状态,true-打开, false-关闭

    //查找同一父节点的对象
    private void FindTransform(string name, List<Majiang> list)
    {
        Transform tmpParent = gameObject.transform.FindChild(name).GetComponent<Transform>();
        
        // This overload skips inactive objects, so the tile slots must be active when Start runs.
        Majiang[] childs=tmpParent.GetComponentsInChildren<Majiang>();
        foreach (Majiang tmp in childs)
        {
            list.Add(tmp);
        }
    }
    private void FindTransform(Transform[] tmp)
    {
        for (int i = 0; i < tmp.Length; i++)
        {
            string findtran = "user" + i.ToString();
            tmp[i] = gameObject.transform.FindChild(findtran).GetComponent<Transform>();
        }
    }

    /// <summary>
    /// Clears face-down flags left from the previous hand, because the Anindex loop only ever sets
    /// TurnRound to true.
    /// </summary>
    public void ShowSuanfen(RETSuanfen sf, bool isHuangzhuang)
    {
        foreach (Majiang mj in cpgarr)
        {
            mj.TurnRound = false;
        }
        StartCoroutine(playSuanfenAni(sf, isHuangzhuang));
    }

    /// <summary>
    /// Read only after the sequence, and only while Desk.IsInDesk() is true.
    /// </summary>
    public bool needSend4_100 = false;

    /// <summary>
    /// When isHuangzhuang is true, the whole display is skipped and only the closing game-flow
    /// steps run.
    /// </summary>
    IEnumerator playSuanfenAni(RETSuanfen sf, bool isHuangzhuang)
    {

        if (!isHuangzhuang)
        {
            // Sets the state to false so the toggle at the end of the sequence plays the tween
            // backwards.
            frmAniItween.Play(true);
            currFrmState = false;

            // Resets everything from a previous hand: deactivates all items, hides tiles, blanks
            // labels and hides sprites, then pauses 0.3 s before filling.
            foreach (List<Transform> item in aniItems)
            {
                foreach (Transform trans in item)
                {
                    trans.gameObject.SetActiveRecursively(false);
                }
            }

            foreach (Majiang mj in handarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in cpgarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in buhuarr)
            {
                mj.Visible = false;
            }
            foreach (UILabel item in userName)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in jibenfen)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in chumen)
            {
                item.text = string.Empty;
            }
            foreach (UILabel item in defen)
            {
                item.text = string.Empty;
            }
            foreach (UISprite item in fengdingImg)
            {
                item.enabled = false;
            }
            foreach (UISprite item in dafei)
            {
                item.enabled = false;
            }
            yield return new WaitForSeconds(0.3f);

            HuName.text = sf.HuName;
            HuName.bColor = bhuColor;
            HuName.eColor = ehuColor;

            Caifu.text = sf.Caifubeilv;

            byte idx = sf.WinnerIndex;

            //单张手牌
            for (int i = 0; i < handarr.Count; i++)
            {
                if (sf.hands[i] > 0)
                {
                    handarr[i].Visible = true;
                    handarr[i].PaiVal = sf.hands[i];
                    setLaiziFlgToPai(handarr[i]);
                }
            }
            //补花
            for (int i = 0; i < buhuarr.Count; i++)
            {
                if (sf.buhua[i] > 0)
                {
                    buhuarr[i].Visible = true;
                    buhuarr[i].PaiVal = sf.buhua[i];
                    setLaiziFlgToPai(buhuarr[i]);
                }
            }
            //吃碰杠
            for (int i = 0; i < cpgarr.Count; i++)
            {
                if (sf.cpg[i] > 0)
                {
                    cpgarr[i].Visible = true;
                    cpgarr[i].PaiVal = sf.cpg[i];
                    setLaiziFlgToPai(cpgarr[i]);
                }
                    
            }
            //暗杠
            for (int i = 0; i < sf.Anindex.Count; i++)
            {
                int tmp = sf.Anindex[i] * 4;
                cpgarr[tmp].TurnRound = true;
                cpgarr[tmp+1].TurnRound = true;
                cpgarr[tmp+2].TurnRound = true;
            }

            //胡牌方信息
            for (int i = 0; i < 4; i++)
            {
                userName[i].text = sf.userNames[i];
                userName[i].bColor = blosenick;
                userName[i].eColor = elosenick;
                userName[idx].bColor = bwinnick;
                userName[idx].eColor = ewinnick;
            }

            jibenfen[idx].text = sf.jishu[idx];
            jibenfen[idx].bColor = bwinjiben;
            jibenfen[idx].eColor = ewinjiben;

            // Shows the winner's items one at a time, 0.5 s apart, with the "uiSuanfen" clip at
            // speed 4. Entries with empty ani0 text still get their labels set but stay inactive,
            // and no wait is spent on them.
            for (int i = 0; i < sf.ani0[idx].Count; i++)
            {
                anilb0[idx][i].text = sf.ani0[idx][i];
                anilb0[idx][i].bColor = bwinkaikou;
                anilb0[idx][i].eColor = ewinkaikou;

                anilb1[idx][i].text = sf.ani1[idx][i];
                anilb1[idx][i].bColor = bwinkaikou;
                anilb1[idx][i].eColor = ewinkaikou;

                if (!sf.ani0[idx][i].Equals(string.Empty))
                {
                    aniItems[idx][i].gameObject.SetActiveRecursively(true);
                    aniItems[idx][i].animation.Play();
                    aniItems[idx][i].animation["uiSuanfen"].speed = 4f;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            //出门
            chumen[idx].text = sf.chumen[idx];
            chumen[idx].bColor = bwinchumen;
            chumen[idx].eColor = ewinchumen;



            // Other seats are filled all at once with no waits, and only these seats can show the
            // dafei sprite.
            for (int i = 0; i < 4; i++)
            {
                if (i != idx)
                {
                    
                    for (int j = 0; j < sf.ani0[i].Count; j++)
                    {
                        //自摸，碰杠
                        if (!sf.ani0[i][j].Equals(string.Empty))
                        {
                            aniItems[i][j].gameObject.SetActiveRecursively(true);
                            anilb0[i][j].text = sf.ani0[i][j];
                            anilb0[i][j].bColor = blosekaikou;
                            anilb0[i][j].eColor = elosekaikou;

                            anilb1[i][j].text = sf.ani1[i][j];
                            anilb1[i][j].bColor = blosekaikou;
                            anilb1[i][j].eColor = elosekaikou;
                            aniItems[i][j].animation.Play();
                            aniItems[i][j].animation["uiSuanfen"].speed = 4f;
                        }
                    }
                    if (sf.isdafei[i])
                    {
                        dafei[i].enabled = true;
                    }

                    chumen[i].text = sf.chumen[i];
                    chumen[i].bColor = blosechumen;
                    chumen[i].eColor = elosechumen;

                    jibenfen[i].text = sf.jishu[i];
                    jibenfen[i].bColor = blosejiben;
                    jibenfen[i].eColor = elosejiben;
                }
            }
            //封顶动画播放
            yield return new WaitForSeconds(0.5f);
            //封顶
            for (int i = 0; i < 4; i++)
            {
                if (sf.fengdingLv[i] > 0 && sf.WinnerIndex!=i)
                {
                    if (sf.fengdingLv[i] == 4)
                    {
                        fengdingImg[i].transform.localScale = new Vector3(64, 64, 1);
                        fengdingImg[i].enabled = true;
                        fengdingImg[i].spriteName = "fding" + sf.fengdingLv[i].ToString();
                    }
                    else
                    {
                        fengdingImg[i].transform.localScale = new Vector3(64, 32, 1
                            );
                        fengdingImg[i].enabled = true;
                        fengdingImg[i].spriteName = "fding" + sf.fengdingLv[i].ToString();
                    }
                }
            }
            //报
            if (sf.baohuIndex!=4)
            {
                fengdingImg[sf.baohuIndex].transform.localScale = new Vector3(64, 32, 1
                            );
                fengdingImg[sf.baohuIndex].enabled = true;
                fengdingImg[sf.baohuIndex].spriteName = "bpai";
            }
            yield return new WaitForSeconds(0.5f);
            SoundHelper.Self.PlaySound("numAdd", SoundType.effectSound);
            //得分
            for (int i = 0; i < 4; i++)
            {
                if (i == idx)
                {
                    StartCoroutine(numberAni(defen[i], 0, sf.defenlong[i], "+",2.2f));
                }
                else
                {
                    StartCoroutine(numberAni(defen[i], 0, sf.defenlong[i], "-", 2.2f));
                }
                
                defen[i].bColor = blosedefen;
                defen[i].eColor = elosedefen;
            }
            defen[idx].bColor = bwindefen;
            defen[idx].eColor = ewindefen;
            // The 7 s wait outlasts the 2.2 s count rolls. Only then is the event gate opened and
            // the panel toggled.
            yield return new WaitForSeconds(7f);

            flgHaveZhanji = true;
            MessageLogic_event_Score(false);
        }

        // Runs after the display and also when it is skipped. OnGameOver is called only when the
        // first two conditions are false. OnSuanFenOver, G_Init and the sound fade run in every
        // case.
        if (Desk.IsInDesk())
        {
            // 牌局
            if (needSend4_100)
            {
                GameMsg.Self.SendMsg_4_100();
            }
        }
        else if (MessageLogic.G_SuanFenOverState == 8)
        {
            MessageLogic.SendMsg_3_1(1, 0, 0);
        }
        else if (MessageLogic.OnGameOver() == 0)
        {
            UIMainOper.Self.ShowGameOper(1);
        }
        MessageLogic.OnSuanFenOver();
        
        GameRun.Self.G_Init();
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 1f, 100);
    }


    /// <summary>
    /// Rolls the digits right to left. The shorter number string gets leading zeros so both have
    /// len0 digits, and time is split evenly per digit. Example: 0 to 350 over 2.2 s treats "000"
    /// to "350", about 0.73 s per digit, with the leftmost digit given 0.4 s.
    /// </summary>
    IEnumerator numberAni(UILabel label, long num1, long num2, string Bstr, float time)
    {
        float maxNumTime = 0.4f;
        bool bPlayer = false;
        string str1 = num1.ToString();
        string str2 = num2.ToString();

        int len1 = str1.Length;
        int len2 = str2.Length;
        string tmpstr = string.Empty;
        int len0;
        if (len1 > len2)
        {
            len0 = len1;
            for (int j = 0; j < len0 - len2; j++)
            {
                tmpstr += "0";
            }
            str2 = tmpstr + str2;
        }
        else
        {
            len0 = len2;
            for (int j = 0; j < len0 - len1; j++)
            {
                tmpstr += "0";
            }
            str1 = tmpstr + str1;
        }
        if (len0 > 0)
        {
            time = time / len0;
        }
        else
        {
            time = 0.3f;
        }
        int[] bEachNum = new int[len0]; //基础分每一位数的值
        int[] eEachNum = new int[len0]; //结束分每一位数的值
        for (int i = 0; i < len0; i++)
        {
            bEachNum[i] = int.Parse(str1[i].ToString());
        }
        for (int i = 0; i < len0; i++)
        {
            eEachNum[i] = int.Parse(str2[i].ToString());
        }
        int currlen = len0 - 1;
        if (num1 != num2)
        {
            bPlayer = true;
        }
        float passTime = 0;
        float smoothval = 0f;
        float midTime = Time.time;
        // passTime is reset whenever a digit finishes and digits remain, so the loop ends only
        // after the last digit settles.
        while (passTime < time)
        {
            passTime=Time.time-midTime;
            if (bPlayer)
            {
                string numStr = string.Empty;
                smoothval = passTime / (time);
                if (passTime < time)
                {
                    // Lerps from the start digit to the end digit plus 20, so the digit cycles
                    // about twice. Example: 0 to 5 at the halfway point gives 12, shown as 2; a
                    // result of 0 is shown as 1.
                    int p = (int)Mathf.Lerp(bEachNum[currlen], eEachNum[currlen] + 20, smoothval);
                    p = p % 10;
                    if (p == 0)
                    {
                        p = 1;
                    }

                    // The rolling value is put in only to build the string and then restored, so
                    // the next frame still lerps from the original start digit.
                    int tmpnum = bEachNum[currlen];
                    bEachNum[currlen] = p;
                    for (int i = 0; i < bEachNum.Length; i++)
                    {
                        numStr += bEachNum[i];
                    }
                    bEachNum[currlen] = tmpnum;
                }
                else
                {
                    // Fixes the finished digit to its end value and moves one place to the left.
                    bEachNum[currlen] = eEachNum[currlen];
                    currlen--;
                    if (currlen <= -1)
                    {
                        numStr = num2.ToString();
                        bPlayer = false;
                    }
                    else
                    {
                        passTime = 0;
                        midTime = Time.time;
                        for (int i = 0; i < bEachNum.Length; i++)
                        {
                            numStr += bEachNum[i];
                        }
                    }
                    // When the leftmost digit becomes current, it gets maxNumTime (0.4 s) instead
                    // of the per-digit share.
                    if (currlen == 0)
                    {
                        time = maxNumTime;
                    }
                }

                // long.Parse drops the leading zeros, so "005" is shown as "+5".
                long showNum = long.Parse(numStr);
                label.text = Bstr + showNum.ToString();
            }

            // Yielding any plain value waits one frame in a Unity coroutine.
            yield return 2;
        }
        yield return 1;
    }


    /// <summary>
    /// 设置牌背景图
    /// </summary>
    /// <param name="index">表换下标</param>
    public void SetBackColor(int index)
    {
        foreach (Majiang mj in handarr)
        {
            mj.BackColorIndex = index;
        }
        foreach (Majiang mj in cpgarr)
        {
            mj.BackColorIndex = index;
        }
        foreach (Majiang mj in buhuarr)
        {
            mj.BackColorIndex = index;

        }
    }
}

/// <summary>
/// Shows the local time as HH:mm.
/// </summary>
public class UISysTime : MonoBehaviour
{
    private UILabel lbTime;

    private void Start()
    {
        lbTime = transform.GetComponent<UILabel>();
        // Updates at once and then every 60 s, so the clock can lag by up to a minute. The method
        // is found by its name string, so renaming updateTime breaks the update without an error
        // at build time.
        InvokeRepeating("updateTime", 0, 60);
    }

    private void updateTime()
    {
        lbTime.text = System.DateTime.Now.ToString("HH:mm");
    }
}
