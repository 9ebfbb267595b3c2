// Start, save and load through a second start (and on pause), quit: the Launch scene as a player runs it.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    static string Dir => Environment.GetEnvironmentVariable("START_TEST_DIR");
    /// <summary>
    /// Reads back the save file, used to check what quit and pause wrote.
    /// </summary>
    static CSData Saved() => (CSData)SaveLoad.LoadData(typeof(CSData));

    [Fact]
    public void LaunchLoadsTablesAndAtlasesThenOpensMainPanel()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        // The percent sign is trimmed before parsing. Right after Start, loading must be under way
        // but not done.
        Assert.InRange(int.Parse(Game.Text("LoadingPanel/Text").TrimEnd('%')), 1, 99);
        Engine.Wait(3);
        Assert.False(Game.Shows("LoadingPanel"));
        // Loading writes the icon and the share image into the data directory.
        Assert.True(File.Exists(Path.Combine(Game.DataDir, "Icon.png")) && File.Exists(Path.Combine(Game.DataDir, "ShareImage.png")));
        Assert.Equal(10, TemplateManager.TemplateDataDic.Count);
        Assert.NotNull(AtlasManager.instance.GetAtlas(Gender.FEMALE, ClothType.Socks));
        Assert.Equal("0", Game.Text("CoinAddBtn1"));
        Assert.True(Game.Shows("WelComePanel"));
        Assert.Contains(1, Player.instance.downIDs);
        Game.NoErrors();
    }

    [Fact]
    public void ATableThatFailsToInitIsLoggedAndLoadingStillFinishes()
    {
        if (Isolated.Run(this)) return;
        // Switches to a temp working directory, so the relative paths below land there.
        RulesTests.InTemp();
        Directory.CreateDirectory("Resources/Tables");
        // The single data entry is null, so initializing this table must fail.
        File.WriteAllText("Resources/Tables/SignInfo.asset", "{\"m_Script\": \"SignInfoData\", \"data\": [null]}");
        Engine.ResourcesRoot = Path.GetFullPath("Resources");
        var loader = new GameObject("Loader").AddComponent<MiteTo.Dralatra.Templates.TemplateLoader>();
        loader.AddData("SignInfo");
        bool done = false;
        // The callback sets done, which shows that loading still finishes after the failed table.
        loader.StartLoadResourceScriptObjects(() => done = true);
        Engine.Wait(0.1f);
        Assert.True(done);
        Assert.Contains(Engine.Log, l => l.StartsWith("Error: Init template error! path:Tables/SignInfo"));
    }

    [Fact]
    public void APanelThatExistsIsOpenedAgainNotLoadedTwice()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("LevelBtn");
        var panel = UIManager.GetPanelScript<LevelPanel>();
        // Creating a panel that already exists returns the same instance.
        UIManager.CreatePanel<LevelPanel>(false);
        Assert.Same(panel, UIManager.GetPanelScript<LevelPanel>());
        // The panel is kept alive on hide, so the next CreatePanel can reopen it.
        panel.bDestoryOnHide = false;
        UIManager.HidePanel(panel);
        UIManager.CreatePanel<LevelPanel>();
        Engine.Wait(1);
        Assert.Same(panel, UIManager.GetPanelScript<LevelPanel>());
        Assert.True(panel.isShowing && Game.Shows("LevelPanel"));
        Game.NoErrors();
    }

    [Fact]
    public void QuitSavesThePlayerAndTheNextStartShowsIt()
    {
        // A fresh GUID directory keeps saves from earlier runs out of both sessions.
        Environment.SetEnvironmentVariable("START_TEST_DIR", Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N")));
        Isolated.Run(this, nameof(FirstSession));
        Isolated.Run(this, nameof(SecondSession));
    }

    public void FirstSession()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        var p = Player.instance;
        p.AddCoin(250); p.Exp = 7; p.AddItem("101", 4);
        // Granting cloth 11011, then opening the dress list and clicking its item, puts the dress
        // on.
        p.GetCloth(11011, null);
        Game.Click("ClothPanel/FemaleBtns/Dress");
        Game.Click("Viewport/SelectedCloth/ClothPrefab(Clone)");
        Game.Click("SoundOn");
        // Quitting writes the coins, exp, item, cloth and sound choice to the save.
        Engine.Quit();
    }

    public void SecondSession()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        Assert.Equal("250", Game.Text("CoinAddBtn1"));
        // Level 1 shows exp out of 100.
        Assert.Equal("7/100", Game.Text("ExpText"));
        Assert.Equal(4, Player.instance.GetItemNum("101"));
        Assert.Contains(11011, Player.instance.allClothes);
        Assert.Equal("F_Dress_11011", Game.Find("ClothPanel/FemaleRoot/Dress").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // With the dress on, the shirt slot is hidden.
        Assert.False(Game.Shows("ClothPanel/FemaleRoot/Shirt"));
        // Music was turned off in the first session, so its switch now shows SoundOff.
        Assert.True(Game.Shows("SoundOff"));
        Assert.False(Game.Shows("WelComePanel"));
        Game.NoErrors();
    }

    [Fact]
    public void EscapeQuitsAndSaves()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Player.instance.AddCoin(77);
        // Escape both requests quit and saves, which the two asserts check.
        Engine.Key(KeyCode.Escape);
        Assert.True(Engine.QuitRequested);
        Assert.Equal(77, Saved().coin);
    }

    [Fact]
    public void PauseSaves()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Player.instance.AddCoin(5);
        // Pausing alone writes the save, with no quit.
        Engine.Pause(true);
        Assert.Equal(5, Saved().coin);
    }
}
