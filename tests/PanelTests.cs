/*
 * Checks the scoring panel. A cmd 50 message fills in the hu name, tiles, melds and player rows.
 * Timed steps then count the scores up, close the panel, send 4_100 and clear the hand. Shorter 50
 * messages lead to the next round or back to the desk. Run advances play time so each step can be
 * checked in turn. RETSuanfen is also tested on its own for hu names and its animation text lists.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PanelTests : Table
{
    // This player wins (pengpeng, hard hu); Li gave it; Wang drops below the room limit; caps 4 and 2.
    const string cnScoring = "01 03 64 00 00 00 02 00 00 00 00 00 00 00 00 00 00 00 04 00 00 00 00 00 00 00 00 00 00 80 00 00 00 00 00 00 00 00 00 00 00 00 08 01 02 02 01 03 01 04 01 15 02 21 01 00 04 01 04 03 00 00 00 00 00 00 00 E2 04 00 00 00 00 00 00 6A 18 00 00 00 00 00 00 02 00 01 01 00 00 02 00 00 00 64 00 00 00 A8 FD FF FF FF FF FF FF 60 09 00 00 00 00 00 00 01 00 00 00 00 00 01 00 00 00 32 00 00 00 70 FE FF FF FF FF FF FF 90 01 00 00 00 00 00 00 00 00 00 00 00 04 01 00 00 00 32 00 00 00 06 FF FF FF FF FF FF FF A6 0E 00 00 00 00 00 00 00 00 00 00 00 02";

    [Fact]
    public void ScoringFillsThePanelAndCountsTheScoresUp()
    {
        Desk.Players[2].m_Coin0 = 800;
        // The two 20 messages give this player the melds seen in the cpg slots. The 100 message
        // with body 01 is what makes the close send 4_100:01.
        Send(20, "00 03 00 00 00 05 00 00 00 00");
        Send(20, "00 06 00 00 00 07 00 00 00 00");
        Send(100, "01");
        Send(50, cnScoring);
        // At 0.5 s the panel has tweened open. cpg6 shows back0 until SetBackColor(2) switches it
        // to back2.
        Run(0.5f);
        Assert.True(Get<UITweener>("UISuanfen").playedForward);
        Assert.Equal("碰碰胡", Get<UILabel>("huName").text);
        Assert.Equal("底金加倍:2倍", Get<UILabel>("caifu").text);
        Assert.Equal("mj04", Get<UISprite>("pai4").spriteName);
        Assert.False(Shown("pai8"));
        Assert.Equal("mj05", Get<UISprite>("cpg2").spriteName);
        Assert.False(Shown("cpg3"));
        Assert.Equal("back0", Get<UISprite>("cpg6").spriteName);
        Assert.Equal("mj07", Get<UISprite>("cpg7").spriteName);
        Assert.Equal("Li", Scene.Find("user1").transform.FindChild("lbname").GetComponent<UILabel>().text);
        // At 4.5 s the fan rows are filled. A label such as 开口 can have no fan count, and unused
        // slots such as uiFen5 stay hidden.
        Run(4f);
        Transform user0 = Scene.Find("user0").transform;
        Assert.Equal("3番出门", user0.FindChild("lbchumen").GetComponent<UILabel>().text);
        Assert.Equal("开口", user0.FindChild("uiFen0").FindChild("Label0").GetComponent<UILabel>().text);
        Assert.Equal("2番", user0.FindChild("uiFen4").FindChild("Label1").GetComponent<UILabel>().text);
        Assert.False(user0.FindChild("uiFen5").gameObject.active);
        Transform user2 = Scene.Find("user2").transform;
        Assert.Equal("合计4番", user2.FindChild("lbchumen").GetComponent<UILabel>().text);
        Assert.True(user2.FindChild("dafei").GetComponent<UISprite>().enabled);
        Assert.Equal("fding4", user2.FindChild("zhang").GetComponent<UISprite>().spriteName);
        // At 7.5 s the scores have counted up with the numAdd sound, and still nothing has been
        // sent.
        Run(3f);
        Assert.Equal("numAdd", Get<AudioSource>("effectSound").clip.name);
        Assert.Equal("+1250", user0.FindChild("lbdefen").GetComponent<UILabel>().text);
        Assert.Equal("-600", Scene.Find("user1").transform.FindChild("lbdefen").GetComponent<UILabel>().text);
        UISuanfen.Self.SetBackColor(2);
        Assert.Equal("back2", Get<UISprite>("cpg6").spriteName);
        Assert.Null(Received());
        // At 14.5 s the panel has closed itself, sent 4_100:01 and emptied the hand.
        Run(7f);
        Assert.False(Get<UITweener>("UISuanfen").playedForward);
        Assert.Equal("4_100:01", Received());
        Assert.Equal(string.Empty, Hand());
    }

    [Fact]
    public void CloseClickClosesAnOpenPanel()
    {
        Send(50, cnScoring);
        // 15 s is past the automatic close, so the panel is already shut before it is reopened.
        Run(15f);
        Assert.False(Get<UITweener>("UISuanfen").playedForward);
        // The record button of the lobby raises event_Score: the panel opens again.
        ((ScoreEvent)typeof(MessageLogic).GetField("event_Score", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))(true);
        Assert.True(Get<UITweener>("UISuanfen").playedForward);
        Scene.Find("UISuanfen").SendMessage("sm_close_click");
        Assert.False(Get<UITweener>("UISuanfen").playedForward);
    }

    [Fact]
    public void DrawnHandAndPlayAgainReachTheirFollowUps()
    {
        // Without an earlier 100 01, a 50 with body 02 sends nothing. After it, the same message
        // sends 4_100:01.
        Send(50, "02");
        Assert.Null(Received());
        Send(100, "01");
        Send(50, "02");
        Assert.Equal("4_100:01", Received());
        // A 100 with body 02 shows ready again. With m_Coin0 at 999 and the bar hidden by Hide,
        // the same message leaves ready hidden.
        Send(100, "02");
        Assert.True(Shown("btnReady"));
        Desk.Players[0].m_Coin0 = 999;
        UIMainOper.Self.Hide();
        Send(100, "02");
        Assert.False(Shown("btnReady"));
    }

    [Fact]
    public void OutsideTheDeskTheScoringEndsWithTheDeskRequestOrTheStartButton()
    {
        // At state 0 with G_SuanFenOverState 8, the first 50 02 sends 3_1 01 and resets the over
        // state to 0. The second 50 02 shows the start button instead.
        Desk.Players[0].State = 0;
        MessageLogic.G_SuanFenOverState = 8;
        Send(50, "02");
        Assert.Equal("3_1:01 00 00 00 00 00 00 00 00", Received());
        Assert.Equal(0, MessageLogic.G_SuanFenOverState);
        Send(50, "02");
        Assert.True(Shown("btnBegin"));
    }

    [Theory]
    [InlineData(0x44L, 0L, "风一色碰碰胡", false)]
    [InlineData(0x10L, 0x10000000L, "将一色杠上开花", false)]
    [InlineData(0x21L, 0x04000001L, "清一色全求人抢杠", false)]
    [InlineData(0x01L, 0x08000000L, "海底捞", false)]
    [InlineData(0x01L, 0L, "屁胡", true)]
    public void HuNames(long hutype0, long hutype1, string name, bool xiaoPihu)
    {
        RETSuanfen sf = new RETSuanfen();
        // The cases show names built from several parts. XiaoPihu is true only for hutype0 0x01
        // with hutype1 0.
        sf.SetHutype(hutype0, hutype1, 0);
        Assert.Equal(name, sf.HuName);
        Assert.Equal(xiaoPihu, sf.XiaoPihu);
        // Only the two calls whose last argument is 1 land in ani0[1] and ani1[1]. A fan count of
        // 2 becomes 2番, and a count of 0 gives an empty string.
        sf.AddAniString(1, "开口", 2, 1);
        sf.AddAniString(1, "明杠", 0, 1);
        sf.AddAniString(1, "暗杠", 3, 2);
        Assert.Equal(new string[] { "开口", "明杠" }, sf.ani0[1].ToArray());
        Assert.Equal(new string[] { "2番", string.Empty }, sf.ani1[1].ToArray());
    }
}
