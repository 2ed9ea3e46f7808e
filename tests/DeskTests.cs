/*
 * Checks the desk's button bar and countdown against screen size, login state, desk type and
 * player state. The tests drive the UI through Scene, Run and SendMessage and read back the frames
 * the test server received. Each click or timeout is judged by the exact frames it produces. Each
 * Received call takes the next frame, so the order of the asserts matters.
 */
using UnityEngine;
using Xunit;

public class DeskTests : Table
{
    [Theory]
    [InlineData(1024, 768, 1.2f, 0.8f)]
    [InlineData(1920, 1080, 1.5f, 0.9f)]
    public void ScreenShapeScalesTheUi(int width, int height, float buttons, float panel)
    {
        // Screen size is set before Scene.Build runs. Per the cases, 1024x768 yields button scale
        // 1.2 and panel scale 0.8, while 1920x1080 yields 1.5 and 0.9.
        Screen.width = width;
        Screen.height = height;
        Scene.Build(server.Port);
        Run(0.1f);
        Assert.Equal(buttons, UIMainOper.Self.transform.localScale.x);
        Assert.Equal(buttons, UIOperHelper.Self.transform.localScale.x);
        Assert.Equal(panel, UISuanfen.Self.Centertrans.localScale.x);
    }

    [Fact]
    public void ClockShowsHoursAndMinutes()
    {
        // The pattern checks the clock's HH:MM shape only: it would accept hours up to 29.
        Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", Get<UILabel>("UISysTime").text);
    }

    [Fact]
    public void DeskButtonsByTypeAndLoginState()
    {
        // The argument picks the button set. Type 1 shows start, labelled 开始. Type 2 swaps it for
        // ready, relabels leave as 换桌 and sets countdown type 3. Type 3 shows the auto-play cancel
        // button and the countdown.
        UIMainOper.Self.ShowGameOper(1);
        Assert.True(Shown("btnBegin"));
        Assert.Equal("开始", Scene.Find("btnBegin").transform.FindChild("Label").GetComponent<UILabel>().text);
        UIMainOper.Self.ShowGameOper(2);
        Assert.False(Shown("btnBegin"));
        Assert.True(Shown("btnReady"));
        Assert.Equal("换桌", Scene.Find("btnLeave").transform.FindChild("Label").GetComponent<UILabel>().text);
        Assert.Equal(3, UIDaojishi.Self.currOperType);
        UIMainOper.Self.ShowGameOper(3);
        Assert.True(Shown("btnUnAuto"));
        Assert.False(Shown("btnReady"));
        Assert.True(Shown("UIDaojishi"));
        // With login state 2, even type 1 hides every button and the countdown.
        MessageLogic.m_LoginState = 2;
        UIMainOper.Self.ShowGameOper(1);
        Assert.False(Shown("btnUnAuto"));
        Assert.False(Shown("btnBegin"));
        Assert.False(Shown("UIDaojishi"));
    }

    [Fact]
    public void DeskButtonClicks()
    {
        GameObject oper = Scene.Find("UIMainOper");
        // Ready sends 4_1 with body 14, the same body SendMsg_4_1(true) gives in NetworkTests.
        oper.SendMessage("sm_Ready_Click");
        Assert.Equal("4_1:14", Received());
        // Before DeskType is set, leave sends two 3_1 frames: 02 first, then 01.
        oper.SendMessage("sm_Leave_Click");
        Assert.Equal("3_1:02 00 00 00 00 00 00 00 00", Received());
        Assert.Equal("3_1:01 00 00 00 00 00 00 00 00", Received());
        // At desk type 1, begin sends 3_1 02 followed by 2_11. Once this player's state is 0,
        // begin sends only 3_1 01, and leave sends only 2_11.
        Desk.DeskType = 1;
        oper.SendMessage("sm_Begin_Click");
        Assert.Equal("3_1:02 00 00 00 00 00 00 00 00", Received());
        Assert.Equal("2_11:02 00 00 00 00 00 00 00 00 00 00 00 00 00 00", Received());
        Desk.Players[0].State = 0;
        oper.SendMessage("sm_Begin_Click");
        Assert.Equal("3_1:01 00 00 00 00 00 00 00 00", Received());
        oper.SendMessage("sm_Leave_Click");
        Assert.Equal("2_11:02 00 00 00 00 00 00 00 00 00 00 00 00 00 00", Received());
        // State 20 is what a 4_1 broadcast with body 14 sets, and in that state a ready click
        // sends nothing.
        Desk.Players[0].State = 20;
        oper.SendMessage("sm_Ready_Click");
        Assert.Null(Received());
    }

    [Theory]
    [InlineData(0, 0, "3_1:02 00 00 00 00 00 00 00 00")]
    [InlineData(1, 7, "2_11:02 00 00 00 00 00 00 00 00 00 00 00 00 00 00")]
    [InlineData(1, 0, null)]
    public void ReadyTimeoutLeavesTheDesk(int deskType, int owner, string last)
    {
        // Type 0 ends with 3_1 02. Type 1 sends two frames, and the test keeps the second one, a
        // 2_11. Type 1 with owner 0 sends nothing.
        Desk.DeskType = deskType;
        Desk.Owner = owner;
        UIMainOper.Self.ShowGameOper(2);
        // 10.5 s of play lets the ready countdown run out.
        Run(10.5f);
        string frame = Received();
        if (frame != null && deskType == 1)
        {
            frame = Received();
        }
        Assert.Equal(last, frame);
        // The owner (uid 0 here) gets no ready countdown.
        Assert.Equal(last != null, Shown("btnBegin"));
    }

    [Fact]
    public void TwoTimeoutsInARowSwitchOnAutoPlayUntilCancelled()
    {
        // Each unanswered 21 prompt is echoed back after 10.5 s. After two such timeouts in a row,
        // auto-play turns on and the next prompt is answered within 1.2 s.
        DealHand();
        Send(21, "00 0F 19 00");
        Run(10.5f);
        Assert.Equal("4_21:00 0F 19 00", Received());
        Send(21, "00 0F 21 00");
        Run(10.5f);
        Assert.Equal("4_21:00 0F 21 00", Received());
        Assert.True(Shown("btnUnAuto"));
        Send(21, "00 0F 22 00");
        Run(1.2f);
        Assert.Equal("4_21:00 0F 22 00", Received());
        // After cancelling, a prompt gets no answer within 1.2 s.
        Scene.Find("UIMainOper").SendMessage("sm_UnAuto_Click");
        Assert.False(Shown("btnUnAuto"));
        Send(21, "00 0F 23 00");
        Run(1.2f);
        Assert.Null(Received());
    }

    [Fact]
    public void TileChoiceAddsFiveSeconds()
    {
        // Two chi options open a tile choice that adds 5 s. The countdown is still showing at 9 s,
        // and the pass frame 00 10 has gone out by 13 s. ChoiceTimeoutPasses sees that frame by
        // 8.5 s.
        Send(21, "00 00 12 00");
        Send(21, "00 01 11 00");
        Run(0.2f);
        Scene.Find("UIOperHelper").SendMessage("sm_chi_click");
        Run(9f);
        Assert.True(Shown("UIDaojishi"));
        Run(4f);
        Assert.Equal("4_21:00 10 00 00", Received());
    }
}
