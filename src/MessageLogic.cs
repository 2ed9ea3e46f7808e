/*
 * Links the socket to the rest of the game. Start connects through MessageManage with the
 * inspector's host and port, and each Update drains every complete message, raising
 * event_MessageArrivaled for each in arrival order. A message is dropped if no handler is
 * subscribed. The static senders set a message's head, append its fields in wire order and send
 * it.
 */
using UnityEngine;

public delegate void MessageArrivaled(MessageDate msg);
public delegate void ScoreEvent(bool boo);

/// <summary>
/// Connects to the game server set in the scene and hands every message that arrives to
/// event_MessageArrivaled; also holds the login state and the desk and room requests.
/// </summary>
public class MessageLogic : MonoBehaviour
{
    public string serverHost;
    public int serverPort;

    // 3 = 已登录并在牌桌（由登录部分设置）
    public static int m_LoginState = 0;
    public static int G_SuanFenOverState = 0;
    public static event MessageArrivaled event_MessageArrivaled;
    public static event ScoreEvent event_Score;

    void Start()
    {
        MessageManage.Connect(serverHost, serverPort);
    }

    void Update()
    {
        MessageDate msg = MessageManage.ReceiveMessage();
        while (msg != null)
        {
            if (event_MessageArrivaled != null)
            {
                event_MessageArrivaled(msg);
            }
            // Looping until null handles several frames that arrive between two updates.
            msg = MessageManage.ReceiveMessage();
        }
    }

    // 桌子请求：1 坐下，2 离开
    public static void SendMsg_3_1(byte type, int deskPara0, int deskPara1)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 3, 1);
        msg.WriteDate(type);
        // Each int adds four bytes, so this body is 9 bytes long.
        msg.WriteDate(deskPara0);
        msg.WriteDate(deskPara1);
        MessageManage.SendMessage(msg);
    }

    // 房间请求：2 离开
    public static void SendMsg_2_11(byte type, int roomIndex, int roomPara0, byte roomPara1, byte roomPara2, int roomPara3)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 11);
        msg.WriteDate(type);
        msg.WriteDate(roomIndex);
        msg.WriteDate(roomPara0);
        msg.WriteDate(roomPara1);
        msg.WriteDate(roomPara2);
        msg.WriteDate(roomPara3);
        MessageManage.SendMessage(msg);
    }

    // 0 = 财富够当前房间下限，可继续；1 = 不够
    public static int OnGameOver()
    {
        // Compares the coin with the minimum for the current room's coin type: 500 coins against a
        // minimum of 1000 returns 1.
        if (Desk.Players[0].m_Coin0 >= Room.GetCurrRoomType().LimitCoin[Room.currRoomInfo.coinType].limitMin)
        {
            return 0;
        }
        return 1;
    }

    public static void OnSuanFenOver()
    {
        G_SuanFenOverState = 0;
    }
}
