// MainPanel share: the share stand-in fails, so no coins are given.
using UnityEngine;
using Xunit;

public class ShareTests
{
    [Fact]
    public void FailedShareGivesNothing()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("ShareBtn");
        Assert.Contains("ShareResult", Engine.Log);
        Assert.Equal(0, Player.instance.GetCoinInt());
        Assert.Equal("", PlayerPrefs.GetString("ShareTime"));
        Assert.False(Game.Shows("AwardPanel"));
        Game.NoErrors();
    }
}
