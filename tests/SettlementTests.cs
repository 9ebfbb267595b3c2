// The end of a game (SettlementPanel): rewards, guide 3, revive, restart, the share card and the way back.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettlementTests
{
    /// <summary>Opens the puzzle past its tutorial, runs setup, then fills the board and lets the game end as a full board does.</summary>
    static void PlayToTheEnd(Action setup, string dataDir = null)
    {
        Game.Start(dataDir: dataDir);
        PlayerPrefs.SetInt("NewPlayer", 1);
        PlayerPrefs.SetInt("fristStar", 1);
        Engine.Wait(1);
        Game.Click("StartBtn");
        Engine.Wait(2);
        // setup runs after the board is up and before it is filled, so anything it sets (score,
        // exp, prefs, item snapshots) is in place when the end is checked.
        setup();
        // Each non-null cell gets a block type from its row: Y % 3 + 1 gives 1, 2 or 3. For
        // example, Y = 4 gives type 2. Null entries in Grid.Grids are skipped.
        foreach (var g in Grid.Grids) if (g != null) g.SetSprite((Block.BlockType)(g.Y % 3 + 1));
        // CheckOver is called directly instead of waiting for a drop to trigger it. The two-second
        // wait lets the settlement panel open before the assert.
        Plan.CheckOver();
        Engine.Wait(2);
        Assert.True(Game.Shows("SettlementPanel"));
    }


    /// <summary>
    /// The value is read from the environment so that both isolated sessions of the first test see
    /// the same directory.
    /// </summary>
    static string Dir => Environment.GetEnvironmentVariable("SETTLEMENT_TEST_DIR");

    [Fact]
    public void TheFirstGameEndsWithGuide3AndItsRewardsAndLevelReachThePlayerAcrossARestart()
    {
        // A GUID makes the directory new on every run, so no earlier save leaks in. It is set
        // before the isolated runs so they inherit it.
        Environment.SetEnvironmentVariable("SETTLEMENT_TEST_DIR", Path.Combine(Path.GetTempPath(), "settlement-test-" + Guid.NewGuid().ToString("N")));
        Isolated.Run(this, nameof(FirstGame));
        // This must run second, because it reads the save that FirstGame left behind when it quit.
        Isolated.Run(this, nameof(TheLevelItEarnedSurvivesARestart));
    }

    public void FirstGame()
    {
        var ids = new[] { "100", "101", "102", "103", "104", "105", "106" };
        int[] had = null;
        PlayToTheEnd(() =>
        {
            // With exp at 95, the game's reward pushes the player past level 1. The asserts below
            // expect level 2 at 10/300.
            Player.instance.Exp = 95;
            // The three scores add up to 150. The coin line below expects +30 for it.
            foreach (var s in new[] { 30, 50, 70 }) Global.AddScore(s);
            // Item counts are captured inside setup, before the end, so the check at the bottom
            // measures only what the end adds.
            had = ids.Select(Player.instance.GetItemNum).ToArray();
        }, Dir);
        // The materials are copied into a new dictionary so they can still be read after the panel
        // is left.
        var won = GamePanel.instance.ownedMaterial.ToDictionary(k => k.Key, k => k.Value);
        Assert.NotEmpty(won);
        Assert.Equal(new[] { "0", "5", "1" }, Game.Find("Settlement/Score").GetComponentsInChildren<Text>().Select(t => t.text));
        // Material key 100 + n is shown in label "Text" + n. For example, key 102 is checked
        // against Text2.
        Assert.All(won, m => Assert.Equal(m.Value.ToString(), Game.Text("Text" + (m.Key - 100))));
        Assert.Equal("+30", Game.Text("CoinAddText"));
        // A total of 530 after +30 means the player had 500 before the end.
        Assert.Equal("530", Game.Text("CoinText"));
        Assert.Equal("设计师助理", Game.Text("LevelName"));
        Assert.Equal("10/300", Game.Text("ExpText"));
        Assert.Contains(3, Player.instance.downIDs);
        // While guide 3 is showing, the high-score card is held back.
        Assert.True(Game.Shows("GuidePanel") && !Game.Shows("HighScore"));
        Game.Click("MainBtn");
        Engine.Wait(1);
        Assert.True(Game.Shows("MainPanel") && !Game.Shows("SettlementPanel"));
        Assert.Equal((2, 10, 530), (Player.instance.MaxLevel, Player.instance.Exp, Player.instance.GetCoinInt()));
        for (int i = 0; i < ids.Length; i++)
        {
            won.TryGetValue(100 + i, out int n);
            // Items 102 and 103 get 8 and 5 more on top of the won materials. These are the guide
            // 3 rewards. All other items get only what was won.
            Assert.Equal(had[i] + n + (i == 2 ? 8 : i == 3 ? 5 : 0), Player.instance.GetItemNum(ids[i]));
        }
        // The ownedMaterial pref is empty once the rewards have been handed out.
        Assert.Equal("", PlayerPrefs.GetString("ownedMaterial"));
        Game.NoErrorsBesideNoAd();
        Engine.Quit();
    }

    public void TheLevelItEarnedSurvivesARestart()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        Assert.Equal(("设计师助理", "10/300"), (Game.Text("LevelName"), Game.Text("ExpText")));
        Assert.Equal(2, Player.instance.MaxLevel);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void CoinReviveNeeds50CoinsThenClearsAThirdOfTheBoardAndPlayGoesOn()
    {
        if (Isolated.Run(this)) return;
        // With these prefs set, the panel offers the coin revive and not the video one.
        PlayToTheEnd(() => { PlayerPrefs.SetInt("SettlementPanel", 1); PlayerPrefs.SetInt("revievcount", 1); Global.AddScore(100); });
        Assert.False(Game.Shows("VideoReviveBtn"));
        // With no coins, the click only shows a prompt, and the prompt is gone after two seconds.
        Game.Click("CoinReviveBtn");
        Assert.True(Game.Shows("promptText"));
        Engine.Wait(2);
        Assert.False(Game.Shows("promptText"));
        Player.instance.AddCoin(60);
        Game.Click("CoinReviveBtn");
        Engine.Wait(2);
        // The 60 coins minus the revive price of 50 leave 10.
        Assert.Equal(10, Player.instance.GetCoinInt());
        // The board has 37 cells and a third of them, rounded down, is cleared: 37 / 3 = 12, so 25
        // stay full.
        Assert.Equal(37 - 37 / 3, Grid.Full.Count);
        Assert.True(!Game.Shows("SettlementPanel") && Game.Shows("Plan"));
        Assert.Equal(100, Global.Score);
        // The revive spends the one count set in setup.
        Assert.Equal(0, PlayerPrefs.GetInt("revievcount"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void RestartGivesANewBoard()
    {
        if (Isolated.Run(this)) return;
        // The asserts below expect the end to turn 40 points into 8 coins and superStuffCount into
        // 2 of item 100.
        PlayToTheEnd(() => { PlayerPrefs.SetInt("SettlementPanel", 1); Global.AddScore(40); GamePanel.instance.superStuffCount = 2; });
        Game.Click("RestartBtn");
        Assert.False(Game.Shows("SettlementPanel"));
        // All 37 cells are empty on the new board.
        Assert.Equal(37, Grid.Empty.Count);
        Assert.Equal("0", Game.Text("GamePanel/Score"));
        Assert.Equal((8, 2), (Player.instance.GetCoinInt(), Player.instance.GetItemNum("100")));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void ABestScorePopsTheShareCardAndMainBtnReturnsToMainPanel()
    {
        if (Isolated.Run(this)) return;
        PlayToTheEnd(() => { PlayerPrefs.SetInt("SettlementPanel", 1); Global.AddScore(40); });
        // Single() fails unless exactly one share texture was written.
        var png = File.ReadAllBytes(Directory.GetFiles(Game.DataDir, "ShareTexture.*.png").Single());
        // A PNG's width and height are big-endian at bytes 16–19 and 20–23 of the IHDR chunk.
        // Reading only the low two bytes of each gives 640 × 1136.
        Assert.Equal((640, 1136), (png[18] << 8 | png[19], png[22] << 8 | png[23]));
        Assert.Equal(("40", "4%"), (Game.Text("ShareTextureCanvas/Score"), Game.Text("ShareTextureCanvas/Pecent")));
        Global.Score = 2345;
        // Rebuilding the texture after the score changes makes the percentage follow the new
        // score, 2345 giving 49%.
        ShareTextureControl.CreateTexture();
        Assert.Equal("49%", Game.Text("ShareTextureCanvas/Pecent"));
        Assert.True(Game.Shows("HighScore") && !Game.Shows("ShareHighScore"));
        Game.Click("GoOn");
        // After GoOn, the share image takes the exact size of its target rect.
        Assert.Equal(Game.Find("SettlementPanelTarget").GetComponent<RectTransform>().sizeDelta, Game.Find("SettlementPanelShareImage").GetComponent<RectTransform>().sizeDelta);
        Assert.True(Game.Shows("ShareHighScore") && !Game.Shows("GoOn"));
        Game.Click("ShareBtn");
        Assert.Contains("Share to any: 纽扣的游戏 (no share platform)", Engine.Log);
        Game.Click("MainBtn");
        Engine.Wait(1);
        Assert.True(Game.Shows("MainPanel") && !Game.Shows("GamePanel"));
        Game.NoErrorsBesideNoAd();
    }
}
