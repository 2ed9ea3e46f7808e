/// <summary>
/// The desk this player sits at, filled by the lobby part of the program. Players are held by
/// local index: 0 is this player.
/// </summary>
public class Desk
{
    public class Player
    {
        public byte State = 0;              // 0 未入座，10 已入座，20 已准备
        public int Uid = 0;
        public string Nick = string.Empty;
        public long m_Coin0 = 0;
    }

    public static Player[] Players = new Player[] { new Player(), new Player(), new Player(), new Player() };
    public static int DeskType = 0;         // 0 普通桌，1 房主桌
    public static int Owner = 0;            // 房主uid
    public static byte MySiteId = 0;

    public static byte GetMySiteID()
    {
        return MySiteId;
    }

    public static byte GetPlayerIndexBySiteId(byte siteId)
    {
        return (byte)((siteId - MySiteId + 4) % 4);
    }

    public static bool IsInDesk()
    {
        return Players[0].State != 0;
    }
}
