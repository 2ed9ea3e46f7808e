using System.Collections.Generic;

/// <summary>
/// Room types and the room this player is in, filled by the lobby part of the program.
/// </summary>
public class Room
{
    public class LimitCoinInfo
    {
        public long limitMin = 0;
    }

    public class RoomType
    {
        public string RoomName = string.Empty;
        public LimitCoinInfo[] LimitCoin = new LimitCoinInfo[] { new LimitCoinInfo() };
    }

    public class RoomInfo
    {
        public byte roomIndex = 0;
        public byte coinType = 0;
    }

    public static List<RoomType> RoomTypes = new List<RoomType>();
    public static RoomInfo currRoomInfo = null;            // null = 不在房间

    public static RoomType GetRoomTypeByRoomIndex(int roomIndex)
    {
        return RoomTypes[roomIndex];
    }

    public static RoomType GetCurrRoomType()
    {
        if (currRoomInfo == null)
        {
            return null;
        }
        return GetRoomTypeByRoomIndex(currRoomInfo.roomIndex);
    }
}
