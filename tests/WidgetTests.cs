/*
 * Drives the tip frame, the laizi panel and the effect helper through their singletons, then
 * advances simulated time with Run and checks the labels, sprites and spawned objects in the
 * scene. Steps within each test depend on their order.
 */
using UnityEngine;
using Xunit;

public class WidgetTests : Table
{
    [Fact]
    public void TimedTipHidesButAQueueTipStaysUntilLeave()
    {
        UIFrmTips.Self.ShowTip(3, 2);
        Assert.Equal("请等待其他玩家", Get<UILabel>("lbTip").text);
        // A tip given 2 as its second argument is gone after 2.1 seconds.
        Run(2.1f);
        Assert.False(Shown("UIFrmTips"));
        UIFrmTips.Self.ShowTip(1, 0);
        UIFrmTips.Self.ShowTip(4, 1);
        // Tip 4, shown after tip 1, is still up after 1.1 seconds although it was also given 1.
        Run(1.1f);
        Assert.Equal("已退出牌桌", Get<UILabel>("lbTip").text);
        Assert.True(Shown("UIFrmTips"));
        UIFrmTips.Self.ShowTip(2, 1);
        Assert.Equal("有玩家离开", Get<UILabel>("lbTip").text);
        Run(1.1f);
        Assert.False(Shown("UIFrmTips"));
        // With 0, the tip outlives 5 seconds and only HideTip removes it.
        UIFrmTips.Self.ShowTip(3, 0);
        Run(5f);
        Assert.True(Shown("UIFrmTips"));
        UIFrmTips.Self.HideTip();
        Assert.False(Shown("UIFrmTips"));
    }

    [Fact]
    public void LaiziPanelShowsTheMultiplierAndTheMatchRoomName()
    {
        UILaizi.Self.SetLaizi(0x15);
        UILaizi.Self.ShowLaizi();
        Assert.False(Shown("lbJiabei"));
        UILaizi.Self.SetBeilv(4);
        UILaizi.Self.ShowBeilv();
        Assert.Equal("X 4", Get<UILabel>("lbJiabei").text);
        Assert.True(Shown("imgAni"));
        // After 0.6 seconds imgAni is off and the multiplier label stays.
        Run(0.6f);
        Assert.False(Shown("imgAni"));
        Assert.True(Shown("lbJiabei"));
        Assert.False(Shown("JiabeiAni"));
        // An empty first room name makes the label fall back to the match-room text.
        Room.RoomTypes[0].RoomName = string.Empty;
        UILaizi.Self.SetBeilv(4);
        Assert.Equal("比赛场", Get<UILabel>("lbRoomName").text);
        UILaizi.Self.Hide();
        UILaizi.Self.ReShow();
        // After ReShow the sprite name is built from 0x15, giving mj15, and the animation does not
        // replay.
        Assert.Equal("mj15", Get<UISprite>("mjLaizi").spriteName);
        Assert.False(Shown("imgAni"));
    }

    [Fact]
    public void DiscardMarkerMovesAndEffectsLastTheirTime()
    {
        Transform key2 = Scene.Find("key2").transform;
        EffectHelper.Self.ShowCurrDachu(key2);
        Assert.Equal("effDachu(Clone)", key2.FindChild("effDachu(Clone)").gameObject.name);
        Assert.Equal(300f, Scene.Find("effDachu(Clone)").transform.position.y);
        EffectHelper.Self.HideCurrDachu();
        Assert.False(Shown("effDachu(Clone)"));
        // A last argument of 0 spawns nothing, while 1 spawns the effect at height 300 and removes
        // it after 1.1 seconds.
        EffectHelper.Self.ShowEffect(EffectNameIndex.Hu, key2, 0);
        Assert.Null(Scene.Find("effHu(Clone)"));
        EffectHelper.Self.ShowEffect(EffectNameIndex.Hu, key2, 1);
        Assert.Equal(300f, Scene.Find("effHu(Clone)").transform.position.y);
        Run(1.1f);
        Assert.Null(Scene.Find("effHu(Clone)"));
        // OPER_BUHUA adds nothing to Loop.objects.
        int count = Loop.objects.Count;
        EffectHelper.Self.ShowOperEffect(2, PaiOper.OPER_BUHUA);
        Assert.Equal(count, Loop.objects.Count);
        EffectHelper.Self.ShowOperEffect(2, PaiOper.OPER_LAIZIG);
        Assert.NotNull(Scene.Find("effGang(Clone)"));
    }
}
