/*
 * Checks the wire format. It covers the bytes each request method writes, how split or joined
 * server frames are reassembled and dispatched, and that GameMsg answers only while one is loaded.
 * Frames are read back as cmd_sub:hex text in send order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NetworkTests : Table
{
    [Fact]
    public void RequestsReachTheServerAsWritten()
    {
        // Site 2 shows up as the leading 02 in the 4_10, 4_11, 4_21 and 4_22 bodies.
        Desk.MySiteId = 2;
        // The bodies are 0x14 = 20 for true and 0x0A = 10 for false, matching the player states
        // that 4_1 broadcasts set below.
        GameMsg.Self.SendMsg_4_1(true);
        GameMsg.Self.SendMsg_4_1(false);
        GameMsg.Self.SendMsg_4_10();
        GameMsg.Self.SendMsg_4_11();
        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_PENG, 0x15);
        GameMsg.Self.SendMsg_4_22();
        GameMsg.Self.SendMsg_4_100();
        // The ints are written as four little-endian bytes: 7 becomes 07 00 00 00, and 258 =
        // 0x0102 becomes 02 01 00 00.
        MessageLogic.SendMsg_3_1(1, 7, 258);
        // The -1 ends the frame as FF FF FF FF.
        MessageLogic.SendMsg_2_11(2, 3, 0, 1, 2, -1);
        string[] expected = new string[]
        {
            "4_1:14", "4_1:0A", "4_10:02", "4_11:02", "4_21:02 03 15 00", "4_22:02 00", "4_100:01",
            "3_1:01 07 00 00 00 02 01 00 00",
            "2_11:02 03 00 00 00 00 00 00 00 01 02 FF FF FF FF",
        };
        foreach (string frame in expected)
        {
            Assert.Equal(frame, Received());
        }
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so this count starts at zero in every test.
    /// </summary>
    int arrived = 0;

    void countMessage(MessageDate msg)
    {
        arrived++;
    }

    [Fact]
    public void SplitAndJoinedFramesArriveWholeAndOnceAndOtherCmdsAreIgnored()
    {
        MessageLogic.event_MessageArrivaled += countMessage;
        byte[] ready1 = GameServer.Frame(4, 1, Bytes("01 14"));
        // Only three of the frame's six bytes arrive here, so nothing is dispatched until the last
        // three follow.
        server.Write(new byte[] { ready1[0], ready1[1], ready1[2] });
        Run(0.1f);
        Assert.Equal(0, arrived);
        server.Write(new byte[] { ready1[3], ready1[4], ready1[5] });
        Run(0.1f);
        Assert.Equal(1, arrived);
        Assert.Equal(20, Desk.Players[1].State);

        // Both frames in one write are dispatched. The cmd 5 frame is counted as arrived, but
        // Players[3] keeps state 10.
        List<byte> two = new List<byte>(GameServer.Frame(4, 1, Bytes("02 14")));
        two.AddRange(GameServer.Frame(5, 1, Bytes("03 14")));
        server.Write(two.ToArray());
        Run(0.1f);
        Assert.Equal(3, arrived);
        Assert.Equal(20, Desk.Players[2].State);
        Assert.Equal(10, Desk.Players[3].State);
    }

    [Fact]
    public void ReadyBroadcastSetsThatPlayersStateBySite()
    {
        Desk.MySiteId = 2;
        // Site 03 updates Players[1] when this player sits at site 2: 3 − 2 = 1.
        Send(1, "03 14");
        Assert.Equal(20, Desk.Players[1].State);
        Assert.Equal(10, Desk.Players[0].State);
    }

    [Fact]
    public void OnlyTheBankerAsksToDeal()
    {
        // A leading 01 gets no reply. With 00, the banker's request 4_10:00 goes out.
        Send(10, "01 00 03 04 02 05 88 03 01 02 03");
        Assert.Null(Received());
        Send(10, "00 00 03 04 02 05 88 03 01 02 03");
        Assert.Equal("4_10:00", Received());

        // GameMsg is destroyed, then loaded again: only a loaded one handles the message.
        Object.Destroy(Scene.Find("GameMsg"), 0f);
        Run(0.1f);
        Send(10, "00 00 03 04 02 05 88 03 01 02 03");
        Assert.Null(Received());
        new GameObject("GameMsg").AddComponent<GameMsg>();
        Send(10, "00 00 03 04 02 05 88 03 01 02 03");
        Assert.Equal("4_10:00", Received());
    }
}
