// Redeem code: an empty field and a wrong code each show their message; no valid code is used.
using UnityEngine;
using Xunit;

public class RedeemCodeTests
{
    [Fact]
    public void EmptyFieldAndWrongCodeShowTheirMessages()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("RedeemCodeBtn");
        Game.Click("RedeemCodePanel/YesBtn");
        Assert.Equal("请输入兑换码", Game.Text("RedeemCodePanel/Log"));
        Assert.True(Engine.Type("RedeemCodePanel/InputField", "wrong"));
        Game.Click("RedeemCodePanel/YesBtn");
        Assert.Equal("兑换码错误", Game.Text("RedeemCodePanel/Log"));
        Assert.Equal(0, Player.instance.GetCoinInt());
        Assert.True(Game.Shows("RedeemCodeBtn"));
        Assert.False(Game.Shows("AwardPanel"));
        Game.NoErrors();
    }
}
