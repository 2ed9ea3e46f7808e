/*
 * Checks the play table: the laizi flip, the dealt hand, the discard countdown, and the action
 * bar. The bar offers peng, chi, gang and hu from cmd 21 prompts, marks matching hand tiles on
 * hover and answers with 4_21 frames. Prompts for one turn collect in MJHelper.CurrOper, and an
 * action with two options opens a tile choice. A hu prompt first asks the server with 4_22 and
 * waits for a 22 answer. Hand() lists tile codes in order, with * on marked tiles.
 */
using UnityEngine;
using Xunit;

public class TableTests : Table
{
    [Fact]
    public void LaiziFlipShowsTheFirstLaiziThatIsNotDindin()
    {
        // mjLaizi shows 15. After dealing, hand11 holds a 15 and uses the mj15lz sprite.
        Send(11, "00 05 01 21 02 21 15");
        Assert.True(Shown("UILaizi"));
        Assert.Equal("mj15", Get<UISprite>("mjLaizi").spriteName);
        Assert.Equal("Room0", Get<UILabel>("lbRoomName").text);
        DealHand();
        Assert.Equal("mj15lz", Get<UISprite>("hand11").spriteName);
    }

    [Fact]
    public void LayoutFillsTheHand()
    {
        DealHand();
        Assert.Equal("01 01 02 03 05 05 05 11 11 12 13 15 15", Hand());
    }

    [Fact]
    public void DiscardPromptStartsTheCountdownAndItsTimeoutDiscards()
    {
        DealHand();
        // A discard prompt appends its 19 to the hand and starts countdown type 2.
        Send(21, "00 0F 19 00");
        Assert.EndsWith("15 19", Hand());
        Assert.True(Shown("UIDaojishi"));
        Assert.Equal(2, UIDaojishi.Self.currOperType);
        // The number stays hidden at 4.5 s. By 5.5 s it reads 5 and the second tick has played.
        Run(4.5f);
        Assert.False(Shown("zi"));
        Run(1f);
        Assert.Equal("5", Get<UILabel>("zi").text);
        Assert.Equal("second", Get<AudioSource>("uiSound").clip.name);
        Assert.Null(Received());
        // At 10.5 s the timeout echoes the prompt as the discard and turns off further discards.
        Run(5f);
        Assert.Equal("4_21:00 0F 19 00", Received());
        Assert.False(Shown("UIDaojishi"));
        Assert.False(GameRun.Self.playerHandsPai.CanChupai);
    }

    [Fact]
    public void PengPromptShowsTheBarHighlightsTheHandAndSendsPeng()
    {
        DealHand();
        Send(21, "00 03 05 00");
        Run(0.2f);
        Assert.True(Shown("btnPeng"));
        Assert.True(Shown("btnGuo"));
        Assert.False(Shown("btnChi"));
        // With only peng and pass offered, peng sits at x = -80 and chi stays hidden.
        Assert.Equal(-80f, Scene.Find("btnPeng").transform.localPosition.x);
        Assert.Equal("btnChi", Get<AudioSource>("uiSound").clip.name);
        Assert.Equal(1, UIDaojishi.Self.currOperType);
        // Hovering peng marks the three 05 tiles. Clicking peng sends the prompt back and clears
        // the marks.
        Scene.Find("UIOperHelper").SendMessage("sm_peng_MouseIn");
        Assert.Equal("01 01 02 03 05* 05* 05* 11 11 12 13 15 15", Hand());
        Scene.Find("UIOperHelper").SendMessage("sm_peng_click");
        Assert.Equal("4_21:00 03 05 00", Received());
        Assert.Equal("01 01 02 03 05 05 05 11 11 12 13 15 15", Hand());
        Assert.False(Shown("btnPeng"));
    }

    [Fact]
    public void ChoiceTimeoutPasses()
    {
        // With no answer, the choice times out by 8.5 s and sends 00 10.
        Send(21, "00 03 05 00");
        Run(8.5f);
        Assert.Equal("4_21:00 10 00 00", Received());
        Assert.False(Shown("btnGuo"));
    }

    [Fact]
    public void TwoChiOptionsOpenTheTileChoiceAndATileSendsItsOption()
    {
        DealHand();
        // The two chi prompts open a tile choice whose slots show each option's tiles: sel0 shows
        // 12 and sel5 shows 13.
        Send(21, "00 00 12 00");
        Send(21, "00 01 11 00");
        Run(0.2f);
        Scene.Find("UIOperHelper").SendMessage("sm_chi_click");
        Assert.True(Shown("OperSelect"));
        Assert.False(Shown("btnChi"));
        Assert.Equal("mj12", Get<UISprite>("sel0").spriteName);
        Assert.Equal("mj13", Get<UISprite>("sel5").spriteName);
        // Hovering sel4 marks an 11, a 12 and a 13 in the hand. Clicking it sends the 11 chi
        // option.
        Scene.Find("sel4").SendMessage("OnHover", true);
        Assert.Equal("01 01 02 03 05 05 05 11* 11 12* 13* 15 15", Hand());
        Scene.Find("sel4").SendMessage("OnHover", false);
        Scene.Find("sel4").SendMessage("OnClick");
        Assert.Equal("4_21:00 01 11 00", Received());
        Assert.False(Shown("OperSelect"));

        // A destroyed bar no longer answers tile clicks.
        Object.Destroy(Scene.Find("UIOperHelper"), 0f);
        Run(0.1f);
        Scene.Find("hand0").SendMessage("OnClick");
        Assert.Null(Received());
    }

    [Fact]
    public void TwoGangOptionsOpenTheTileChoice()
    {
        // Two gang options fill sel0 and sel1 and leave sel2 hidden. sel1 holds the second
        // prompt's option.
        Send(21, "00 06 01 00");
        Send(21, "00 04 05 00");
        Run(0.2f);
        Scene.Find("UIOperHelper").SendMessage("sm_gang_click");
        Assert.True(Shown("sel1"));
        Assert.False(Shown("sel2"));
        Scene.Find("sel1").SendMessage("OnClick");
        Assert.Equal("4_21:00 04 05 00", Received());
    }

    [Fact]
    public void HuPromptAsksTheServerAndTheBarWaitsForTheAnswer()
    {
        // btnHu stays hidden until a 22 answer arrives. With a second byte of 00 it appears, while
        // 01 in FalseHu removes it.
        Send(21, "00 0C 15 00");
        Assert.Equal("4_22:00 00", Received());
        Run(1f);
        Assert.False(Shown("btnHu"));
        Send(22, "01 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00");
        Run(0.2f);
        Assert.True(Shown("btnHu"));
        Assert.Equal("btnHu", Get<AudioSource>("uiSound").clip.name);
        Scene.Find("UIOperHelper").SendMessage("sm_hu_click");
        Assert.Equal("4_21:00 0C 15 00", Received());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FalseHuRemovesTheHuOptionOnly(bool huFirst)
    {
        // In either arrival order, that answer removes only the hu option. zhaHuAni shows for less
        // than 1.6 s, and peng and pass stay on the bar.
        if (huFirst)
        {
            Send(21, "00 0C 15 00");
        }
        Send(21, "00 03 05 00");
        if (!huFirst)
        {
            Send(21, "00 0C 15 00");
        }
        Send(22, "01 01 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00");
        Run(0.2f);
        Assert.Equal("4_22:00 00", Received());
        Scene.Find("UIOperHelper").SendMessage("sm_hu_click");
        Assert.Null(Received());
        Assert.Single(MJHelper.CurrOper);
        Assert.Equal(PaiOper.OPER_PENG, MJHelper.CurrOper[0].Oper);
        Assert.True(Shown("zhaHuAni"));
        Assert.True(Shown("btnPeng"));
        Assert.True(Shown("btnGuo"));
        Assert.False(Shown("btnHu"));
        Run(1.6f);
        Assert.False(Shown("zhaHuAni"));
    }

    [Fact]
    public void SomeonesPengSpawnsThePengEffectAtTheirSeatAndClosesTheBar()
    {
        Send(21, "00 03 05 00");
        Run(0.2f);
        // A 20 message with a leading 01 places the peng effect at x = 400. It also closes the bar
        // and empties CurrOper, and the effect is gone by 1.5 s.
        Send(20, "01 03 00 00 00 05 00 00 00 00");
        GameObject effect = Scene.Find("effPeng(Clone)");
        Assert.Equal(400f, effect.transform.position.x);
        Assert.False(Shown("btnPeng"));
        Assert.Empty(MJHelper.CurrOper);
        Run(1.5f);
        Assert.Null(Scene.Find("effPeng(Clone)"));
    }

    [Fact]
    public void ReconnectLayoutRefillsTheHandAndShowsTheLaiziAgain()
    {
        // A 60 message rebuilds the hand as 01 01 02 03 03 and shows the laizi with no 11 message.
        Send(60, "04 05 0D 0D 0D 01 02 02 01 03 02 00 00 00 00 05 02 21 22 02 22 23 01 01 02 03 04 00 0F 01 00 00 00 00");
        Assert.Equal("01 01 02 03 03", Hand());
        Assert.True(Shown("mjLaizi"));
    }
}
