// The design shop (MainPanel's shop page), the material shop, the refund of deleted clothes; DialogPanel and AwardPanel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DesignShopTests
{
    /// <summary>
    /// Read from the environment so the two isolated runs of the refund test share one save folder.
    /// </summary>
    static string Dir => Environment.GetEnvironmentVariable("DESIGN_SHOP_TEST_DIR");

    /// <summary>
    /// Starts the game, waits 3 seconds, then adds coins and items given as "id:count", so "102:3"
    /// adds 3 of item "102", before opening the shop; an entry without a colon or with a
    /// non-numeric count throws.
    /// </summary>
    static void OpenShop(int coins, params string[] items)
    {
        Game.Start();
        Engine.Wait(3);
        Player.instance.AddCoin(coins);
        foreach (var i in items) Player.instance.AddItem(i.Split(':')[0], int.Parse(i.Split(':')[1]));
        Game.Click("GotoShop");
    }

    /// <summary>
    /// Finds the first Text under SelectedCloth whose text equals the name and returns its parent,
    /// the list entry; First throws when no entry has that name.
    /// </summary>
    static GameObject Item(string name) => Game.Find("ShopPanel/SelectedCloth").GetComponentsInChildren<Text>().First(t => t.text == name).transform.parent.gameObject;

    static void Pick(string name)
    {
        // The button's click handler is called directly with empty event data, then one second
        // passes.
        Item(name).FindChild<Button>("ClothBtn").OnPointerClick(new PointerEventData(null));
        Engine.Wait(1);
    }

    /// <summary>
    /// Texts of CostItems, in hierarchy order.
    /// </summary>
    static string[] Needs() => Game.Find("CostItems").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    [Fact]
    public void CreatBtnTakesCoinsAndMaterialsAndTheClothIsOwnedWhenTheCountdownEnds()
    {
        if (Isolated.Run(this)) return;
        OpenShop(500, "102:3", "103:2");
        Pick("清爽马尾");
        // Owned over needed for each material, wrapped in a rich text colour tag.
        Assert.Equal(new[] { "<color=#3DEECAFF>3/3</color>", "<color=#3DEECAFF>2/2</color>" }, Needs());
        Assert.Equal("100", Game.Text("CoinCost"));
        Game.Click("CreatBtn");
        // 500 coins less the cost of 100 leaves 400, and both materials drop from 3 and 2 to 0.
        Assert.Equal(("400", "0", "0"), (Game.Text("CoinAddBtn2"), Game.Text("Item2/Num"), Game.Text("Item3/Num")));
        // The countdown is expected below ten seconds, minutes 00 and a single seconds digit,
        // followed by a newline and the making text.
        Assert.Matches(@"^00:0\d\n制作中……$", Game.Text("DoingTime"));
        Assert.False(Game.Shows("CreatBtn"));
        // Taking 10 seconds of ticks off the entry for cloth 11001 puts its countdown, under ten
        // seconds, past its end before the next wait.
        Player.instance.doingClothes[11001] -= TimeSpan.FromSeconds(10).Ticks;
        Engine.Wait(1);
        Assert.Equal("F_Hair_11001", Game.Find("AwardPanel/ClothPanel/Cloth").GetComponent<Image>().sprite.name);
        Assert.True(Item("清爽马尾").FindChild("Owned").activeSelf);
        Assert.True(Game.Shows("hasOwned"));
        Assert.Equal("14%", Game.Text("LevelProgress"));
        Assert.Contains(11001, Player.instance.allClothes);
        Assert.Empty(Player.instance.doingClothes);
        // Set before closing so that closing the award panel leads to the level-up notice.
        Player.instance.levelUp = true;
        Game.Click("ClothPanel/CloseBtn");
        Assert.False(Game.Shows("AwardPanel"));
        Assert.Equal("Level Up!", Game.Text("NoticeDialog/info"));
        Game.NoErrors();
    }

    [Fact]
    public void LevelTabsAndArrowsPageThroughTheSuitsAcrossLevels()
    {
        if (Isolated.Run(this)) return;
        OpenShop(0);
        // On the first page there is no left arrow; two right clicks reach the assistant level.
        Assert.False(Game.Shows("LBtn"));
        Game.Click("RBtn");
        Assert.Equal("套装拥有0/3", Game.Text("SuitCount"));
        Game.Click("RBtn");
        Assert.Equal(("助理收集度", "套装拥有0/3"), (Game.Text("_LevelText"), Game.Text("SuitCount")));
        // A cloth of a level not yet reached shows its unlock text and the Locked marker.
        Pick("阔腿长裤");
        Assert.Equal("设计师助理解锁", Game.Text("UnLockText"));
        Assert.True(Item("阔腿长裤").FindChild("Locked").activeSelf);
        Game.Click("LBtn");
        Assert.Equal("学徒收集度", Game.Text("_LevelText"));
        Assert.True(Item("小花发卡").activeInHierarchy);
        // The Level5 tab jumps straight there, where the right arrow is hidden.
        Game.Click("LevelBtns/Level5");
        Assert.Equal(("高级收集度", "套装拥有0/4"), (Game.Text("_LevelText"), Game.Text("SuitCount")));
        Assert.False(Game.Shows("RBtn"));
        Game.NoErrors();
    }

    [Fact]
    public void PurchaseBtnBuysEveryMissingMaterialForTheShownTotal()
    {
        if (Isolated.Run(this)) return;
        // 500 coins and one of 106; this cloth still lacks 2 of 103 and 1 of 106, for a total of
        // 200.
        OpenShop(500, "106:1");
        Pick("帆布鞋");
        Assert.True(Game.Shows("MaGoTo"));
        Game.Click("GotoShopBtn");
        Assert.Equal(("帆布鞋", "合计价格: 200", "2", "1"), (Game.Text("itemName"), Game.Text("down/Text"), Game.Text("Need1/Text"), Game.Text("Need2/Text")));
        Assert.False(Game.Shows("Need3"));
        Game.Click("PurchaseBtn");
        Assert.Equal(300, Player.instance.GetCoinInt());
        Assert.Equal((2, 2), (Player.instance.GetItemNum("103"), Player.instance.GetItemNum("106")));
        // The gift panel lists the bought counts in the same order as the needs, 2 then 1.
        Assert.Equal(new[] { "2", "1" }, Game.Find("GiftRoot").GetComponentsInChildren<Text>().Select(t => t.text));
        Game.Click("GiftPanel/CloseBtn");
        Game.Click("MaterialShopPanel/CloseBtn");
        // With the materials now owned, the make button is shown again once both panels are
        // closed.
        Assert.True(Game.Shows("CreatBtn"));
        Game.NoErrors();
    }

    [Fact]
    public void MaterialPacksStepByFiveAndTooFewCoinsLeadToTheCoinShop()
    {
        if (Isolated.Run(this)) return;
        OpenShop(450);
        Pick("帆布鞋");
        Game.Click("GotoShopBtn");
        // Each more adds 5 and each less takes 5, so 5, 10, 15 and back to 10; a pack of 10 costs
        // 600, 60 each.
        Game.Click("coin2/more");
        Game.Click("coin2/more");
        Game.Click("coin2/less");
        Assert.Equal(("10", "600"), (Game.Text("coin2/Text"), Game.Text("coin2/money")));
        // 600 exceeds the 450 coins, so buying asks to recharge and NoBtn declines.
        Game.Click("coin2");
        Assert.Equal("金币不够是否充值？", Game.Text("SelectDialog/info"));
        Game.Click("NoBtn");
        // Back to 5 for 300 coins: 450 less 300 leaves 150, and 5 of item 103.
        Game.Click("coin2/less");
        Game.Click("coin2");
        Assert.Equal((150, 5), (Player.instance.GetCoinInt(), Player.instance.GetItemNum("103")));
        Game.Click("GiftPanel/CloseBtn");
        // Single requires exactly one of the three coin pack buttons to be shown; its pay attempt
        // fails and is logged.
        Game.Click(new[] { "Bcoin3", "Bcoin4", "Bcoin5" }.Single(Game.Shows));
        Assert.Contains("pay failed", Engine.Log);
        // The remaining purchase lacks coins, and YesBtn closes the material shop in favour of the
        // coin shop.
        Game.Click("PurchaseBtn");
        Game.Click("YesBtn");
        Assert.False(Game.Shows("MaterialShopPanel"));
        Assert.True(Game.Shows("coin5bg"));
        Game.NoErrors();
    }

    [Fact]
    public void TooFewCoinsOpenTheCoinShopDialogAndMaterial100LeadsToThePuzzle()
    {
        if (Isolated.Run(this)) return;
        OpenShop(50, "100:1", "103:2");
        Game.Click("RBtn");
        Pick("小花发卡");
        Game.Click("CoinGotoBtn");
        Game.Click("CoinShopBtn");
        Assert.False(Game.Shows("DialogPanel"));
        Assert.True(Game.Shows("coin5bg"));
        Game.Click("ShopPanel/CloseBtn");
        // Zeroing item 100 in the dictionary makes the special material missing, so the shop
        // button offers the puzzle instead.
        Player.instance.items["100"] = 0;
        Pick("小花发卡");
        Assert.True(Game.Shows("MaGoTo"));
        Game.Click("GotoShopBtn");
        Assert.StartsWith("饰品所需要的特殊材料", Game.Text("SelectDialog/info"));
        Game.NoErrors();
        Game.Click("YesBtn");
        Engine.Wait(2);
        Assert.True(Game.Shows("GamePanel"));
    }

    [Fact]
    public void ShopDialogOpensTheMaterialShopOrThePuzzle()
    {
        if (Isolated.Run(this)) return;
        OpenShop(0);
        // The shop dialog is opened directly for cloth 11031 instead of through the list.
        var info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(11031);
        UIManager.CreatePanel<DialogPanel>(true, "ShopDialog", info);
        Engine.Wait(1);
        Game.Click("ShopDialog/ShopBtn");
        Assert.Equal(("条纹衬衫", "合计价格: 240"), (Game.Text("itemName"), Game.Text("down/Text")));
        Game.Click("MaterialShopPanel/CloseBtn");
        UIManager.CreatePanel<DialogPanel>(true, "ShopDialog", info);
        Engine.Wait(1);
        Game.NoErrors();
        Game.Click("ShopDialog/LevelBtn");
        Engine.Wait(2);
        Assert.True(Game.Shows("GamePanel"));
    }

    [Fact]
    public void CanDoClothNecessaryMaterialsAndRedPointsFollowCoinsItemsAndMaking()
    {
        if (Isolated.Run(this)) return;
        OpenShop(0);
        var p = Player.instance;
        // With nothing owned, no cloth can be made and the necessary materials are those of cloth
        // 11001: 3 of 102 and 2 of 103.
        Assert.Null(p.GetCanDoCloth());
        Assert.Equal(new Dictionary<int, int> { [102] = 3, [103] = 2 }, p.GetNecessaryMa());
        // Once those are owned, the next necessary set moves on to 101 and 104, and with 0 coins
        // still nothing can be made.
        p.AddItem("102", 3); p.AddItem("103", 2);
        Assert.Null(p.GetCanDoCloth());
        Assert.Equal(new Dictionary<int, int> { [101] = 3, [104] = 2 }, p.GetNecessaryMa());
        StuffHelper.SetNecessary();
        StuffHelper.RemoveNecessaryMa(104, 2); // a puzzle target gives all of one: only 101 is still forced
        // Ten calls are checked because the picks are random.
        Assert.All(Enumerable.Range(0, 10).Select(i => StuffHelper.RandomThreeMaterials()), m => Assert.Equal((1, 1), (m[0], m[2])));
        Assert.False(Item("清爽马尾").FindChild("ClothRedPoint").activeSelf);
        // 100 coins makes cloth 11001 affordable, which turns on its red point and those of the
        // level tab and shop button.
        p.AddCoin(100);
        Assert.Equal(11001, p.GetCanDoCloth().ID);
        Assert.True(Item("清爽马尾").FindChild("ClothRedPoint").activeSelf);
        Assert.True(Game.Shows("LevelBtns/Level1/RedPoint") && Game.Shows("ShopRedPoint"));
        // Spending for 11001 with an empty callback uses up all coins and both materials; the wait
        // lets the shop red point turn off.
        p.CostItem(TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(11001), () => { });
        Assert.Equal((0, 0, 0), (p.GetCoinInt(), p.GetItemNum("102"), p.GetItemNum("103")));
        Assert.Null(p.GetCanDoCloth());
        Engine.Wait(1);
        Assert.False(Game.Shows("ShopRedPoint"));
        Game.NoErrors();
    }

    [Fact]
    public void DeletedClothesInTheSaveAreTakenAwayAndRefunded()
    {
        // A new folder under the temp path, named with a fresh GUID, keeps saves from other runs
        // out.
        Environment.SetEnvironmentVariable("DESIGN_SHOP_TEST_DIR", Path.Combine(Path.GetTempPath(), "design-shop-test-" + Guid.NewGuid().ToString("N")));
        // The two runs must go in this order: the first saves, the second loads that save.
        Isolated.Run(this, nameof(SaveDeletedClothes));
        Isolated.Run(this, nameof(RefundOnLoad));
    }

    public void SaveDeletedClothes()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        // The 119 ids are the ones the second run expects to be taken away and refunded; 11001
        // must stay.
        Player.instance.allClothes.AddRange(new[] { 11901, 11001, 11902 });
        Player.instance.AddCoin(10);
        Engine.Quit();
    }

    public void RefundOnLoad()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        Assert.StartsWith("因为版本更新", Game.Text("NoticeDialog/info"));
        Game.Click("YesBtn");
        // The refund is 800 coins and 2 of item 100, so with the 10 coins saved earlier the total
        // is 810.
        Assert.Equal(new[] { "800", "2" }, Game.Find("GiftRoot").GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(new[] { "coin", "100" }, Game.Find("GiftRoot").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        Assert.Equal((810, 2), (Player.instance.GetCoinInt(), Player.instance.GetItemNum("100")));
        Assert.Equal(new[] { 11001 }, Player.instance.allClothes);
        Game.Click("GiftPanel/CloseBtn");
        Assert.False(Game.Shows("AwardPanel"));
        Engine.Quit();
        // After Quit the saved data is read back to check that the 119 entries did not return.
        Assert.DoesNotContain("119", ((CSData)SaveLoad.LoadData(typeof(CSData))).allClothes);
        Game.NoErrors();
    }
}
