// The coin shop and the first pack: payment goes through the stand-in, which answers unpaid unless a test sets it paid.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Shorthand for the player's coin count, used by every test in this class.
    /// </summary>
    static int Coins => Player.instance.GetCoinInt();

    [Fact]
    public void CoinShopPaysThroughTheStandInAndGrantsNothingUnpaid()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("CoinShopBtn");
        // Before purchase, the month card shows its buy button and its "before" state, with no
        // receive button and no day counter.
        Assert.True(Game.Shows("ShopPanel/PurchaseBtn") && Game.Shows("ShopPanel/before"));
        Assert.False(Game.Shows("ShopPanel/ReceiveBtn") || Game.Shows("ShopPanel/receiveDays"));
        Game.Click("ShopPanel/coin0");
        Game.Click("coin3bg/coin3");
        // Three purchase attempts are made, one coin pack, another coin pack and the month card.
        // Each must log "pay failed".
        Game.Click("ShopPanel/PurchaseBtn");
        Assert.Equal(3, Engine.Log.Count(l => l == "pay failed"));
        Assert.Equal(0, Coins);
        Assert.False(Game.Shows("AwardPanel") || Game.Shows("ShopPanel/ReceiveBtn"));
        Game.Click("ShopPanel/CloseBtn");
        // Closing the shop hides the whole panel, coin items included.
        Assert.False(Game.Shows("ShopPanel/coin0"));
        Game.NoErrors();
    }

    [Fact]
    public void PaidCoinPackAndMonthCardGive366CoinsOnceADay()
    {
        if (Isolated.Run(this)) return;
        // This is set before Start, so every payment in this test succeeds.
        PayBase.Paid = true;
        Game.Start();
        Engine.Wait(3);
        Game.Click("CoinAddBtn1");
        Game.Click("ShopPanel/coin0");
        // The coin0 pack gives 5000 coins and opens a gift panel, which is closed next.
        Assert.Equal(5000, Coins);
        Game.Click("GiftPanel/CloseBtn");
        Game.Click("ShopPanel/PurchaseBtn");
        // The month card adds 10000 coins at once and starts its counter at 0 of 30 days.
        Assert.Equal(15000, Coins);
        Assert.Equal("0 / 30", Game.Text("ShopPanel/receiveDays"));
        Assert.True(Game.Shows("ShopPanel/after") && !Game.Shows("ShopPanel/PurchaseBtn"));
        Game.Click("GiftPanel/CloseBtn");
        Game.Click("ShopPanel/ReceiveBtn");
        // Receiving the day's share adds 366, so 15000 becomes 15366, and the counter goes to 1 /
        // 30.
        Assert.Equal(15366, Coins);
        Assert.Equal("1 / 30", Game.Text("ShopPanel/receiveDays"));
        Assert.True(Game.Shows("ShopPanel/HasReceiveBtn") && !Game.Shows("ShopPanel/ReceiveBtn"));
        Game.Click("GiftPanel/CloseBtn");
        Game.Click("ShopPanel/CloseBtn");
        Game.Click("CoinShopBtn");
        Assert.True(Game.Shows("ShopPanel/HasReceiveBtn") && !Game.Shows("ShopPanel/ReceiveBtn"));
        // Reopening the shop the same day offers no second claim and leaves the coins unchanged.
        Assert.Equal(15366, Coins);
        Game.NoErrors();
    }

    [Fact]
    public void FirstPackPaysThroughTheStandInAndStaysUnpaid()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("FirstPack");
        Game.Click("FirstPackPanel/Purchase");
        Assert.Contains("pay failed", Engine.Log);
        Assert.Equal(0, Coins);
        Assert.True(Game.Shows("FirstPack"));
        // The unpaid pack keeps the FirstPack pref at 0, so the pack button stays.
        Assert.Equal(0, PlayerPrefs.GetInt("FirstPack", 0));
        Game.Click("FirstPackPanel/CloseBtn");
        Assert.False(Game.Shows("FirstPackPanel"));
        Game.NoErrors();
    }
}
