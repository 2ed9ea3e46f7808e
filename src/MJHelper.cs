using System.Collections.Generic;

/// <summary>
/// This player's open options and the round's wildcard lists.
/// </summary>
public class MJHelper
{
    public static List<OPERRet> CurrOper = new List<OPERRet>();
    public static bool IsAskingHu = false;
    public static bool flgIsZahu = false;              // 诈胡
    public static List<byte> LaiziList = new List<byte>();
    public static List<byte> DindinList = new List<byte>();

    public static void AskHu()
    {
        IsAskingHu = true;
        GameMsg.Self.SendMsg_4_22();
    }

    // 胡牌玩家不是自己则为诈胡
    public static void AskHuCallBack(byte siteId)
    {
        IsAskingHu = false;
        flgIsZahu = siteId != Desk.GetMySiteID();
    }
}
