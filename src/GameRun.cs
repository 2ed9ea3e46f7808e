/*
 * Keeps this client's view of a mahjong round and drives the table UI from it. Its G_ methods
 * update MJHelper's option and wildcard lists, the hand held by playerHandsPai, and per-player
 * meld, concealed-kong and flower lists indexed by local player index. Start must run before any
 * G_ call, since it registers Self and creates those lists. At settlement the winner's lists are
 * padded to the panel's slot counts and passed to UISuanfen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the round on this client: GameMsg hands each parsed server message to a G_ method here,
/// which keeps the table state and drives the UI.
/// </summary>
public class GameRun : MonoBehaviour
{
    // 算分面板的牌位数
    const int cnHandSlots = 14;
    const int cnCpgSlots = 16;
    const int cnBuhuaSlots = 8;
    /// <summary>
    /// Seconds given to discard, passed to the countdown in G_Oper.
    /// </summary>
    const float cnChupaiTime = 10;

    public PlayerHandsPai playerHandsPai;

    /// <summary>
    /// The first instance to run Start is kept; Self is null until then.
    /// </summary>
    static GameRun self = null;

    byte firstPlayer;
    byte[] diceNum;
    List<byte> peiPaiList;
    int caifu;
    /// <summary>
    /// Each meld takes four entries, with chi and peng padded by a 0, so group n always starts at
    /// entry 4n.
    /// </summary>
    List<byte>[] cpgPai = new List<byte>[4];        // 吃碰杠，每组4张
    /// <summary>
    /// Group numbers into cpgPai, used to mark which kongs are concealed.
    /// </summary>
    List<byte>[] agangIndex = new List<byte>[4];    // 暗杠的组号
    List<byte>[] buhuaPai = new List<byte>[4];      // 补花

    public static GameRun Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        newPaiLists();
    }

    void newPaiLists()
    {
        for (int i = 0; i < 4; i++)
        {
            cpgPai[i] = new List<byte>();
            agangIndex[i] = new List<byte>();
            buhuaPai[i] = new List<byte>();
        }
    }

    // 新一局
    public void G_Init()
    {
        // The lists are cleared rather than replaced, so other holders of the same list objects
        // see them empty too.
        MJHelper.CurrOper.Clear();
        MJHelper.LaiziList.Clear();
        MJHelper.DindinList.Clear();
        playerHandsPai.SetHandPai(new List<byte>());
        playerHandsPai.CanChupai = false;
        // The meld, concealed-kong and flower lists are replaced with new empty ones for each
        // player.
        newPaiLists();
        UILaizi.Self.Hide();
        UIOperHelper.Self.Hide();
        EffectHelper.Self.HideCurrDachu();
    }

    public void G_PlayerReady(byte playerIndex, byte state)
    {
        Desk.Players[playerIndex].State = state;
    }

    // 庄家请求发牌
    public void G_Begin(byte first, byte[] dice, List<byte> pais)
    {
        // The values are stored, the main buttons are hidden, and the client answers with 4_10 at
        // once.
        firstPlayer = first;
        diceNum = dice;
        peiPaiList = pais;
        UIMainOper.Self.Hide();
        GameMsg.Self.SendMsg_4_10();
    }

    public void G_Fanlaizi(byte shaizi, List<byte> dindinlist, List<byte> laizilist)
    {
        MJHelper.DindinList = dindinlist;
        MJHelper.LaiziList = laizilist;
        // SetLaizi runs only when a laizi exists, but the panel is shown either way.
        if (laizilist.Count > 0)
        {
            UILaizi.Self.SetLaizi(laizilist[0]);
        }
        UILaizi.Self.ShowLaizi();
    }

    public void G_SetCaifu(int point)
    {
        caifu = point;
    }

    // 有人出牌或操作：自己的可操作项作废
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai, int tingPai)
    {
        // Any action by anyone cancels this player's pending options and countdown before the
        // action is recorded.
        MJHelper.CurrOper.Clear();
        UIOperHelper.Self.Hide();
        UIDaojishi.Self.Hide();
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                // All three chi kinds store the tile and the next two: pai 0x12 gives 0x12, 0x13,
                // 0x14 and a padding 0.
                addGroup(playerIndex, pai, (byte)(pai + 1), (byte)(pai + 2), 0);
                break;
            case PaiOper.OPER_PENG:
                addGroup(playerIndex, pai, pai, pai, 0);
                break;
            case PaiOper.OPER_AGANG:
                // The group number is taken before the four tiles are added: with 8 entries, two
                // groups, already there, this kong becomes group 2.
                agangIndex[playerIndex].Add((byte)(cpgPai[playerIndex].Count / 4));
                addGroup(playerIndex, pai, pai, pai, pai);
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
                addGroup(playerIndex, pai, pai, pai, pai);
                break;
            case PaiOper.OPER_BUHUA:
                // A flower goes only to buhuaPai and adds no meld group.
                buhuaPai[playerIndex].Add(pai);
                break;
            default:
                break;
        }
        if (playerIndex == 0)
        {
            // Once this player has acted, discarding is switched off until G_Oper grants it again.
            playerHandsPai.CanChupai = false;
        }
    }

    void addGroup(byte playerIndex, byte pai0, byte pai1, byte pai2, byte pai3)
    {
        cpgPai[playerIndex].Add(pai0);
        cpgPai[playerIndex].Add(pai1);
        cpgPai[playerIndex].Add(pai2);
        cpgPai[playerIndex].Add(pai3);
    }

    // 通知自己操作：OPER_NULL 表示摸牌后出牌
    public void G_Oper(byte playerIndex, PaiOper oper, byte pai)
    {
        if (playerIndex != 0)
        {
            // Options for other players are ignored.
            return;
        }
        if (oper == PaiOper.OPER_NULL)
        {
            // OPER_NULL carries the drawn tile, which joins the hand before discarding opens with
            // a countdown of cnChupaiTime seconds.
            playerHandsPai.AddPai(pai);
            playerHandsPai.CanChupai = true;
            UIDaojishi.Self.ShowOper(2, cnChupaiTime);
        }
        else
        {
            // Options gather in CurrOper until the next G_Qipai or G_Init clears them.
            MJHelper.CurrOper.Add(new OPERRet(oper, pai));
            if (oper == PaiOper.OPER_HU)
            {
                // A hu option sends the hu request at once, before the option buttons are checked.
                MJHelper.AskHu();
            }
            // The argument is true when this player is not in the discard phase.
            UIOperHelper.Self.CheckOper(!playerHandsPai.CanChupai);
        }
    }

    public void G_SetLeftPai(List<byte>[] playerCards, List<byte>[] playerAngCards, List<byte> playedCards)
    {
        // Only this player's own cards, index 0, are used.
        playerHandsPai.SetHandPai(playerCards[0]);
    }

    // 断线重连
    public void G_ReConnect(byte[] tingCount, List<byte> handPai, byte latestOper, byte latestOperPlayer, byte[] tingStart, byte handCardsSize, List<byte> playedCards, List<byte> playedCards_2, int cai, List<byte[]> tingBar, byte jiabeistate)
    {
        playerHandsPai.SetHandPai(handPai);
        caifu = cai;
        UILaizi.Self.ReShow();
    }

    // 荒庄
    public void G_Huangzhuang()
    {
        UISuanfen.Self.ShowSuanfen(new RETSuanfen(), true);
    }

    public void G_Suanfen(RETSuanfen sf, List<byte> pais, byte suanfenFlag)
    {
        // WinnerIndex indexes the local per-player lists, so it must be 0 to 3.
        byte winner = sf.WinnerIndex;
        sf.hands = padPai(pais, cnHandSlots);
        sf.cpg = padPai(cpgPai[winner], cnCpgSlots);
        sf.Anindex = agangIndex[winner];
        sf.buhua = padPai(buhuaPai[winner], cnBuhuaSlots);
        UISuanfen.Self.ShowSuanfen(sf, false);
    }

    // 补0到面板的牌位数
    List<byte> padPai(List<byte> pais, int slots)
    {
        // The input is copied, and a longer list is not trimmed: 5 flowers with 8 slots gain three
        // 0s.
        List<byte> ret = new List<byte>(pais);
        while (ret.Count < slots)
        {
            ret.Add(0);
        }
        return ret;
    }

    // 出牌超时：打出最后一张
    public void DaojishiOver()
    {
        // The timeout discards the tile at the end of HandPai as a plain discard, then closes
        // discarding.
        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_NULL, playerHandsPai.HandPai[playerHandsPai.HandPai.Count - 1]);
        playerHandsPai.CanChupai = false;
    }
}
