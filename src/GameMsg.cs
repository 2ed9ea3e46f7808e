/*
 * Connects the server's command-4 game messages to the table logic. Start subscribes DealGameMsg
 * to MessageLogic.event_MessageArrivaled, and OnDestroy removes it again. DealGameMsg routes each
 * sub-command to a DealMsg_4_x parser. Each parser reads fields from MessageDate in wire order,
 * maps server site IDs to local player indices through Desk, and passes the results to GameRun,
 * MJHelper or the UI. The SendMsg_4_x methods go the other way: they write a command-4 header plus
 * byte fields and send through MessageManage. GameRun.Self and Desk are dereferenced directly, so
 * they must exist when messages arrive.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMsg : MonoBehaviour
{
    static GameMsg self = null;

    public static GameMsg Self
    {
        get { return self; }
    }	

	void Start ()
    {
        // Only the first instance becomes Self, but every instance that starts subscribes below.
        if (self == null)
        {
            self = this;
        }

        // 订阅收到服务器消息的消息
        MessageLogic.event_MessageArrivaled += DealGameMsg;
	}

    // 场景销毁时取消订阅，重新加载的场景不会留下旧的处理者
    void OnDestroy()
    {
        MessageLogic.event_MessageArrivaled -= DealGameMsg;
    }

    // 处理游戏逻辑消息：消息cmd=4
    void DealGameMsg(MessageDate msg)
    {
        // Other commands are ignored here, and sub-commands without a case fall to default and do
        // nothing.
        if (msg.MessageCmd == 4)
        {
            switch (msg.MessageSCmd)
            {
                case 1:
                    DealMsg_4_1(msg);
                    break;
                case 10:
                    DealMsg_4_10(msg);
                    break;
                case 11:
                    DealMsg_4_11(msg);
                    break;
                case 12:
                    DealMsg_4_12(msg);
                    break;
                case 20:
                    DealMsg_4_20(msg);
                    break;
                case 21:
                    DealMsg_4_21(msg);
                    break;
                case 22:
                    DealMsg_4_22(msg);
                    break;              
                case 49:
                    DealMsg_4_49(msg);
                    break;
                case 50:
                    DealMsg_4_50(msg);
                    break;
                case 60:
                    DealMsg_4_60(msg);
                    break;
                case 100:
                    DealMsg_4_100(msg);
                    break;
                default:
                    break;
            }
        }
    }

    /////////////////////// 发送消息 ///////////////////////////////////
    public void SendMsg_4_1(bool isReady)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 1);
        // One byte follows the header: 20 when isReady is true, 10 otherwise.
        byte readydate = 10;
        if (isReady)
        {
            readydate = 20;
        }
        msg.WriteDate(readydate);
        MessageManage.SendMessage(msg);
    }
    // 请求开局
    public void SendMsg_4_10()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 10);
        // The request carries this client's site ID, not a local player index.
        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        MessageManage.SendMessage(msg);
    }
    // 请求翻赖子
    public void SendMsg_4_11()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 11);
        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        MessageManage.SendMessage(msg);
    }
    // 请求操作
    public void SendMsg_4_21(PaiOper oper, byte pai)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 21);
        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        // Fields follow in this order: site ID, the operation enum cast to one byte, the tile,
        // then a zero byte.
        msg.WriteDate((byte)oper);
        msg.WriteDate(pai);
        msg.WriteDate((byte)0);
        MessageManage.SendMessage(msg);
    }
    // 请求胡
    public void SendMsg_4_22()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 22);
        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        // A zero byte follows the site ID.
        msg.WriteDate((byte)0);
        MessageManage.SendMessage(msg);        
    }
    // 请求再来一局
    public void SendMsg_4_100()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 100);
        // Sends a fixed byte of 1 and no site ID, unlike the other requests.
        msg.WriteDate((byte)1);
        MessageManage.SendMessage(msg);
    }

    ///////////////////////// 处理消息 /////////////////////////////////////

    // 玩家准备
    void DealMsg_4_1(MessageDate msg)
    {
        byte siteid = msg.ReadByte();
        byte readystate = msg.ReadByte();
        // Converts the server site ID into the local player index that GameRun works with.
        byte playerIndex = Desk.GetPlayerIndexBySiteId(siteid);
        GameRun.Self.G_PlayerReady(playerIndex, readystate);
    }

    /// 开局通知
    void DealMsg_4_10(MessageDate msg)
    {
        // Each read advances the message cursor, so every field must be read in this order even
        // when its value is not passed on.
        byte banker = msg.ReadByte();                   // 庄家
        byte p0 = msg.ReadByte();                       // 起牌玩家0,2,1,3
        byte[] diceNum = new byte[4];
        diceNum[0] = msg.ReadByte();                    // 骰子1
        diceNum[1] = msg.ReadByte();                    // 骰子2
        diceNum[2] = msg.ReadByte();                    // 骰子3
        diceNum[3] = msg.ReadByte();                    // 骰子4
        byte peiPaiSize = msg.ReadByte();               // 牌墙长度
        byte peiPaiGroupSize = msg.ReadByte();          // 配牌长度
        List<byte> peiPaiList = new List<byte>();
        for (int i = 0; i < peiPaiGroupSize; i++)
        {
            peiPaiList.Add(msg.ReadByte());
        }

        byte bankerIndex = Desk.GetPlayerIndexBySiteId(banker);
        byte p0Index = Desk.GetPlayerIndexBySiteId(p0);
        // G_Begin is called only when the banker maps to local index 0; otherwise the message is
        // parsed and dropped.
        if (bankerIndex == 0)
        {
            // 打乱牌顺序
            if (peiPaiGroupSize > 0)
            {
                byte temp;
                int index0, index1;
                // 100 random swaps of two indices, each anywhere in the list.
                for (int i = 0; i < 100; ++i)
                {
                    // The integer overload of Random.Range excludes its upper bound, so both
                    // indices stay inside the list; a one-tile list comes out unchanged.
                    index0 = UnityEngine.Random.Range(0, peiPaiGroupSize);
                    index1 = UnityEngine.Random.Range(0, peiPaiGroupSize);
                    temp = peiPaiList[index0];
                    peiPaiList[index0] = peiPaiList[index1];
                    peiPaiList[index1] = temp;
                }
            }
            GameRun.Self.G_Begin(p0Index, diceNum, peiPaiList);
        }
    }

    /// 结果翻赖子通知
    void DealMsg_4_11(MessageDate msg)
    {
        byte p0 = msg.ReadByte();                       // 起牌玩家0,2,1,3
        byte shaizi = msg.ReadByte();
        byte dindin = msg.ReadByte();                   // 丁丁赖数量
        List<byte> dindinlist = new List<byte>();
        for (int i = 0; i < dindin; i++)
        {
            dindinlist.Add(msg.ReadByte());
        }
        byte laizi = msg.ReadByte();                    // 赖子数量（多张）
        // A tile that also appears in dindinlist is skipped, so the two lists never overlap;
        // repeats within this field itself are kept.
        List<byte> laizilist = new List<byte>();
        for (int i = 0; i < laizi; i++)
        {
            byte pai = msg.ReadByte();
            if (!dindinlist.Contains(pai)) // 丁丁赖必需过滤
            {
                laizilist.Add(pai);
            }
        }

        GameRun.Self.G_Fanlaizi(shaizi, dindinlist, laizilist);
    }

    /// 抓财神（听听、阜新）
    void DealMsg_4_12(MessageDate msg)
    {
        // Four 32-bit fields are read, and only angpaiPoint is passed to GameRun.
        int angpaiPoint = msg.ReadInt32();              // 暗牌起点
        int angpaiXiabiao = msg.ReadInt32();            // 暗牌下标
        int dachuPoint = msg.ReadInt32();               // 打出牌起点
        int dachuXiabiao = msg.ReadInt32();             // 打出牌下标
        GameRun.Self.G_SetCaifu(angpaiPoint);
    }

    /// 广播有人操作通知
    void DealMsg_4_20(MessageDate msg)
    {
        byte siteId = msg.ReadByte();                   // 操作玩家
        // Here the operation is read as a 32-bit integer, while DealMsg_4_21 reads it as one byte,
        // so the two layouts differ.
        PaiOper oper = (PaiOper)(msg.ReadInt32());
        byte paiIndex = msg.ReadByte();                 // 牌的下标
        int tingPai = msg.ReadInt32();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_Qipai(playerIndex, oper, paiIndex, tingPai);
    }

    /// 通知客户端操作
    void DealMsg_4_21(MessageDate msg)
    {
        byte siteId = msg.ReadByte();                   // 操作玩家
        PaiOper oper = (PaiOper)msg.ReadByte();         // 可操作类型
        byte iPaiId = msg.ReadByte();
        byte iHuPaiId = msg.ReadByte();

        byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
        // Only iPaiId reaches G_Oper; iHuPaiId is read so the cursor moves past it.
        GameRun.Self.G_Oper(playerIndex, oper, iPaiId);
    }

    /// 胡操作请求结果   
    void DealMsg_4_22(MessageDate msg)
    {
        byte iFlag = msg.ReadByte();
        byte siteId = msg.ReadByte();                   // 胡牌玩家SiteID
        long iTransferPower = msg.ReadInt64();          // 划转财富
        long iCommissionPower = msg.ReadInt64();        // 划转手续费
        long iCoin = msg.ReadInt64();                   // 玩家财富
        // Only the site ID is forwarded, and it goes unmapped; the flag and the three 64-bit
        // amounts are read only to step past them.
        MJHelper.AskHuCallBack(siteId);
    }

    /// 获取更新当前牌桌布局（当前手牌，打出的牌，暗牌）
    void DealMsg_4_49(MessageDate msg)
    {
        // 手牌
        byte handcardSize = msg.ReadByte();                                                     // 手牌玩家数量
        // The array is sized by the player count sent but filled by local index, so any index with
        // no record stays null.
        List<byte>[] playerCards = new List<byte>[handcardSize];                          // 玩家的牌
        for (byte i = 0; i < handcardSize; i++)
        {
            byte tempIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            playerCards[tempIndex] = new List<byte>();
            byte temptimes = msg.ReadByte();
            byte tempcard;
            byte tempcardTimes;
            // j counts tiles, not pairs: the group is a run of (tile, count) pairs whose counts
            // add up to temptimes. For example, temptimes 3 with pairs (5,2) and (9,1) gives
            // [5,5,9].
            for (byte j = 0; j < temptimes; )
            {
                tempcard = msg.ReadByte();
                tempcardTimes = msg.ReadByte();
                for (int k = 0; k < tempcardTimes; k++)
                {
                    playerCards[tempIndex].Add(tempcard);
                }
                j += tempcardTimes;                
            }
        }
        // 打出的牌
        byte playedcardLength = msg.ReadByte();                                                 // 打出牌长度
        List<byte> playedCards = new List<byte>();                                              // 打出的牌
        for (int i = 0; i < playedcardLength; i++)
        {
            playedCards.Add(msg.ReadByte());
        }        
        // 暗牌
        byte angcardSize = msg.ReadByte();                                                      // 暗牌玩家数量
        // Concealed tiles come one byte each, without the run-length pairs used for hand tiles
        // above.
        List<byte>[] playerAngCards = new List<byte>[angcardSize];                        // 玩家暗牌
        for (byte i = 0; i < angcardSize; i++)
        {
            byte tempIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            playerAngCards[tempIndex] = new List<byte>();
            byte temptimes = msg.ReadByte();
            for (int j = 0; j < temptimes; j++)
            {
                playerAngCards[tempIndex].Add(msg.ReadByte());
            }            
        }  
        GameRun.Self.G_SetLeftPai(playerCards, playerAngCards, playedCards);
    }

    /// 广播算分
    void DealMsg_4_50(MessageDate msg)
    {
        byte huType = msg.ReadByte();
        // Type 2 calls G_Huangzhuang and reads nothing more; any other value is followed by the
        // full scoring block.
        if (huType == 2)
        {
            GameRun.Self.G_Huangzhuang();
        }
        else
        {
            byte fan = msg.ReadByte();
            int dijin = msg.ReadInt32();                        // 底金
            int beilv = msg.ReadInt32();                        // 倍率
            int wincoinpower = msg.ReadInt32();
            byte hupai_State = msg.ReadByte();
            byte autoplay_State = msg.ReadByte();
            byte banker = msg.ReadByte();                       // 庄家
            byte winner = msg.ReadByte();                       // 赢牌玩家
            long hutype0 = msg.ReadInt64();                     // 胡类型数据
            long hutype1 = msg.ReadInt64();
            long hutype2 = msg.ReadInt64();
            byte pltGridCardSize = msg.ReadByte();              // 输赢牌数量
            List<byte> pltGridCard = new List<byte>();          // 输赢牌
            byte pai;
            byte paiTimes;
            // This uses the same run-length decoding as 4_49: size 3 with pairs (3,2) and (7,1)
            // yields [3,3,7].
            for (byte j = 0; j < pltGridCardSize; )
            {
                pai = msg.ReadByte();
                paiTimes = msg.ReadByte();
                for (int k = 0; k < paiTimes; k++)
                {
                    pltGridCard.Add(pai);
                }
                j += paiTimes;
            }
            byte suanfenFlag = msg.ReadByte();
            byte savehu = msg.ReadByte();                       // 救胡玩家
            byte quanquank = msg.ReadByte();                    // 圈圈
            byte huCnt = msg.ReadByte();
            RETSuanfen retsuan = new RETSuanfen();
            // SetHutype runs before the per-player loop, which reads retsuan.XiaoPihu and
            // retsuan.Yinghu.
            retsuan.SetHutype(hutype0, hutype1, hutype2);
            byte[] huPlayers = new byte[huCnt];                 // 玩家下标
            int[] chufandatas = new int[huCnt];                 // 出番数据
            for (byte i = 0; i < huCnt; i++)
            {
                int chufan = msg.ReadInt32();                   // 出番数据
                int sfjs = msg.ReadInt32();                     // 算分基数
                long hudeltaCoin = msg.ReadInt64();             // 划转财富
                long huCoin = msg.ReadInt64();                  // 当前财富
                byte kaikouCnt = msg.ReadByte();
                byte mgangCnt = msg.ReadByte();
                byte agangCnt = msg.ReadByte();
                byte lzgangCnt = msg.ReadByte();
                byte zfgangCnt = msg.ReadByte();
                byte huFengding = msg.ReadByte();               // 封顶倍数
                // The loop position i is itself mapped as a site ID, so records are treated as
                // arriving in site ID order. winner, banker, quanquank and savehu are positions in
                // this same numbering.
                huPlayers[i] = Desk.GetPlayerIndexBySiteId(i);
                chufandatas[i] = chufan;
                byte huPlayer = huPlayers[i];
                long ttCoin = Desk.Players[huPlayer].m_Coin0;
                long limitCoin = (Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin);
                // A player whose coin after this delta would drop below the room's minimum is
                // flagged in isdafei; for example, 500 coins with delta -450 and minimum 100 gives
                // 50 < 100.
                if (ttCoin + hudeltaCoin < limitCoin)
                {
                    retsuan.isdafei[huPlayer] = true;
                }
                // The text depends only on beilv, so every pass writes the same value.
                retsuan.Caifubeilv = GameString.cnString.Sf_djjb + ":" + beilv.ToString() + GameString.cnString.Sf_bei;
                retsuan.fengdingLv[huPlayer] = huFengding;                                          // 封顶倍数
                retsuan.userNames[huPlayer] = Desk.Players[huPlayer].Nick;                          // 玩家昵称
                if (winner == i)
                {
                    retsuan.jishu[huPlayer] = GameString.cnString.Sf_dijin + ":" + dijin.ToString();
                    retsuan.chumen[huPlayer] = chufan.ToString() + GameString.cnString.Sf_fan + GameString.cnString.Sf_chumen;
                    retsuan.defen[huPlayer] = "+" + hudeltaCoin.ToString();
                }
                else
                {
                    retsuan.jishu[huPlayer] = GameString.cnString.Sf_sfjs + ":" + sfjs.ToString();          // 算分基数
                    retsuan.defen[huPlayer] = hudeltaCoin.ToString();
                }
                // This is the absolute amount, so the sign is carried only by the defen text
                // above.
                retsuan.defenlong[huPlayer] = System.Math.Abs(hudeltaCoin);                    // 改变的金币数量
                // 动画
                retsuan.AddAniString(huPlayer, GameString.cnString.Sf_kaikou, kaikouCnt, 1);
                retsuan.AddAniString(huPlayer, GameString.cnString.Sf_zfgang, zfgangCnt, 1);
                // Laizi and concealed kong counts are doubled before being added.
                retsuan.AddAniString(huPlayer, GameString.cnString.Sf_lzgang, lzgangCnt * 2, 1);
                retsuan.AddAniString(huPlayer, GameString.cnString.Sf_mgang, mgangCnt, 1);
                retsuan.AddAniString(huPlayer, GameString.cnString.Sf_agang, agangCnt * 2, 1);
                // If quanquank equals this position and so does winner, the Sf_zimo entry is
                // added. If it equals only this position, Sf_fangcong is added. Otherwise a blank
                // is added.
                if (quanquank == i && winner == i)
                {
                    if (retsuan.XiaoPihu)
                    {
                        retsuan.AddAniString(huPlayer, GameString.cnString.Sf_zimo,1,1);
                    }
                    else
                    {
                        retsuan.AddAniString(huPlayer, GameString.cnString.Sf_zimo,0,1);
                    }
                }
                else if (quanquank == i)
                {
                    if (retsuan.XiaoPihu)
                    {
                        retsuan.AddAniString(huPlayer, GameString.cnString.Sf_fangcong,1,1);
                    }
                    else
                    {
                        retsuan.AddAniString(huPlayer, GameString.cnString.Sf_fangcong,0,1);
                    }
                }
                else
                {
                    retsuan.AddAniString(huPlayer, string.Empty, 0 ,1);
                }
                if (winner == i)
                { 
                    if(retsuan.Yinghu)
                    {
                        retsuan.AddAniString(huPlayer, GameString.cnString.Sf_yinhu,1,1);
                    }
                    else
                    {
                        retsuan.AddAniString(huPlayer, string.Empty, 0, 1);
                    }                    
                }
                else
                { 
                    retsuan.AddAniString(huPlayer, string.Empty, 0, 1);                
                }
                // Both branches that are not zhuang add the same blank entry.
                if (retsuan.XiaoPihu && banker == i)
                {
                    retsuan.AddAniString(huPlayer, GameString.cnString.Sf_zhuang,1,1);
                }
                else if (banker == i)
                {
                    retsuan.AddAniString(huPlayer, string.Empty, 0, 1);
                }
                else
                {
                    retsuan.AddAniString(huPlayer, string.Empty, 0, 1);
                }
            }
            // A savehu of 4 is stored unmapped as 4; any other value is looked up as a position in
            // huPlayers.
            if (savehu != 4)
            {
                retsuan.baohuIndex = huPlayers[savehu]; // 处理救胡
            }
            else
            {
                retsuan.baohuIndex = 4;
            }
            // This second pass runs after all chufan values are known. Each non-winner's chumen
            // becomes their own chufan plus the winner's; for example, 3 and 5 give a total of 8.
            for (byte i = 0; i < huCnt; i++)
            {
                if (i != winner)
                { 
                    retsuan.chumen[huPlayers[i]] = GameString.cnString.Sf_heji + (chufandatas[i] + chufandatas[winner]) + GameString.cnString.Sf_fan;
                }
            }
            // winner is a loop position, so it goes through huPlayers to become a local index.
            retsuan.WinnerIndex = huPlayers[winner];
            GameRun.Self.G_Suanfen(retsuan, pltGridCard, suanfenFlag);
        }
    }

    /// 听听用牌布局(目前将其作为出牌布局来用)
    void DealMsg_4_60(MessageDate msg)
    {
        byte playerNum = msg.ReadByte();
        // Four per-site counts are read as one block, then reordered into tempTing2 by local
        // player index.
        byte[] tempTing = new byte[4];
        byte[] tempTing2 = new byte[4];
        msg.ReadDate(ref tempTing);
        byte playerIndex;
        for (byte i = 0; i < 4; i++)
        {
            playerIndex = Desk.GetPlayerIndexBySiteId(i);
            tempTing2[playerIndex] = tempTing[i];
        }
        List<byte> tingPaiannList = new List<byte>();
        playerIndex = 0;
        // Only local player 0's count drives this decoding. playerIndex is reused as a running
        // tile count over (tile, count) pairs: a count of 4 with pairs (2,3) and (8,1) gives
        // [2,2,2,8].
        while (playerIndex < tempTing2[0])
        {
            byte pai = msg.ReadByte();
            byte count = msg.ReadByte();
            for (int m = 0; m < count; m++)
            {
                tingPaiannList.Add(pai);
            }
            playerIndex += count;
        }
        
        byte[] tingStart = new byte[4];
        msg.ReadDate(ref tingStart);
        byte handCardsSize = msg.ReadByte();
        byte dachuSize = msg.ReadByte();
        List<byte> playedCards = new List<byte>();
        for (int i = 0; i < dachuSize; i++)
        {
            playedCards.Add(msg.ReadByte());
        }
        byte dachuSize_2 = msg.ReadByte();
        List<byte> playedCards_2 = new List<byte>();
        for (int i = 0; i < dachuSize_2; i++)
        {
            byte pai = msg.ReadByte();
            // Tiles already in the first played list are dropped from the second, so the two lists
            // do not overlap.
            if (!playedCards.Contains(pai))
            {
                playedCards_2.Add(pai);
            }
        }
        byte tingPaiSize = msg.ReadByte();
        List<byte[]> currTingBar = new List<byte[]>();
        for (int i = 0; i < tingPaiSize; i++)
        {
            byte[] tempTingPai = new byte[4];
            // Each entry is a fixed four-byte record filled by ReadDate.
            msg.ReadDate(ref tempTingPai);
            currTingBar.Add(tempTingPai);
        }                
        byte jiabeistate = msg.ReadByte();
        byte latestOper = msg.ReadByte();
        byte latestOperSiteid = msg.ReadByte();
        int cai = msg.ReadInt32();
        // Only latestOperSiteid is mapped to a local index at the call; tingStart, currTingBar and
        // the played lists are passed in the order received.
        GameRun.Self.G_ReConnect(tempTing2, tingPaiannList, latestOper, Desk.GetPlayerIndexBySiteId(latestOperSiteid), tingStart, handCardsSize, playedCards, playedCards_2, cai, currTingBar, jiabeistate);
    }

    /// 再来一局
    void DealMsg_4_100(MessageDate msg)
    {
        byte isready = msg.ReadByte();
        // Values 1 and 2 are checked independently; any other value does nothing.
        if (isready == 1)
        {
            // This only raises needSend4_100 on UISuanfen.Self; nothing is sent from here.
            UISuanfen.Self.needSend4_100 = true;
        }
        
        // 监听这个消息，若为1，再开局，若为2，关闭面板
        if (isready == 2)
        {
            // G_Init runs first, and ShowGameOper(2) follows only when MessageLogic.OnGameOver
            // returns 0.
            GameRun.Self.G_Init();

            if (MessageLogic.OnGameOver() == 0)
            {
                UIMainOper.Self.ShowGameOper(2);        // 重置mainoper中准备
            }
        }
    }
}
