// Daily sign-in: after the first game (guide 2) it opens after loading; Get signs the day once and gives the SignInfo reward.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SignInTests
{
    /// <summary>
    /// The directory is read from the environment so all three isolated sessions share one save.
    /// </summary>
    static string Dir => Environment.GetEnvironmentVariable("SIGNIN_TEST_DIR");

    [Fact]
    public void SignInOpensAfterLoadingAndGetSignsOnceADay()
    {
        Environment.SetEnvironmentVariable("SIGNIN_TEST_DIR", Path.Combine(Path.GetTempPath(), "signin-test-" + Guid.NewGuid().ToString("N")));
        Isolated.Run(this, nameof(FirstGamePlayed));
        Isolated.Run(this, nameof(SignsDayOne));
        // The sessions must run in this order, because each reads what the one before saved.
        Isolated.Run(this, nameof(SameDayOffersNoSecondSign));
    }

    public void FirstGamePlayed()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        // A first launch does not open sign-in.
        Assert.False(Game.Shows("SignInPanel"));
        // Marking guide 2 as done, then quitting, saves the state that makes the next start open
        // sign-in.
        Player.instance.downIDs.Add(2);
        Engine.Quit();
    }

    public void SignsDayOne()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        // Only day 1 can be claimed. Day 2 has no Get button yet.
        Assert.True(Game.Shows("SignInPanel/1/Get") && !Game.Shows("SignInPanel/2/Get"));
        Game.Click("SignInPanel/1/Get");
        // Day 1 gives 100 coins and 2 of item 101.
        Assert.Equal(100, Player.instance.GetCoinInt());
        Assert.Equal(2, Player.instance.GetItemNum("101"));
        Assert.True(Game.Shows("GiftPanel/CloseBtn") && Game.Shows("SignInPanel/1/HasGet") && !Game.Shows("SignInPanel/1/Get"));
        Game.Click("GiftPanel/CloseBtn");
        Game.Click("SignInPanel/CloseBtn");
        Assert.False(Game.Shows("SignInPanel"));
        Game.NoErrors();
        Engine.Quit();
    }

    public void SameDayOffersNoSecondSign()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        // Since today is already signed, sign-in does not open on its own. It only opens from its
        // button.
        Assert.False(Game.Shows("SignInPanel"));
        Game.Click("SignInBtn");
        Assert.True(Game.Shows("SignInPanel/1/HasGet"));
        // None of days 1 to 7 offers Get again today.
        Assert.DoesNotContain(Enumerable.Range(1, 7), d => Game.Shows("SignInPanel/" + d + "/Get"));
        Assert.Equal(1, Player.instance.SignDay);
        Game.NoErrors();
    }

    [Fact]
    public void SeventhSignGivesDaySevenRewardAndTheButtonGoes()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        // SignDay 6 makes the next sign day 7.
        Player.instance.SignDay = 6;
        // The button is turned on first so the test can see the seventh sign hide it.
        UIManager.GetPanelScript<MainPanel>().signInBtn.gameObject.SetActive(true);
        UIManager.CreatePanel<SignInPanel>();
        Engine.Wait(1);
        Game.Click("SignInPanel/7/Get");
        Assert.Equal(500, Player.instance.GetCoinInt());
        Assert.Equal(1, Player.instance.GetItemNum("100"));
        Assert.False(Game.Shows("SignInBtn"));
        // After the seventh sign, today counts as signed.
        Assert.False(Player.instance.CheckTodaySignInState());
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
    }
}
