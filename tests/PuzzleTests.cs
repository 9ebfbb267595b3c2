// The hexagon puzzle: GamePanel's board, pair, bin, tutorial, leaving and forms.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using T = Block.BlockType;

/// <summary>
/// Plays the hexagon puzzle on GamePanel. Blocks are placed directly with SetSprite and SetType,
/// then the pair is dragged through Engine so the game's own merging, scoring and saving run. Open
/// prepares the data folder and prefs before StartBtn is tapped. DropOn and Single then put a
/// chosen block on a chosen cell. Grid.Grids is indexed [x, y] and may hold null entries, which the
/// loops skip. Each fact runs inside Isolated.Run, so the Grid, Plan, Global and RubbishBin statics
/// start fresh.
/// </summary>
public class PuzzleTests
{
    /// <summary>Starts the game and opens the puzzle from MainPanel's StartBtn, with the tutorial done unless a first game is asked, and the first-star hint done unless asked.</summary>
    static GamePanel Open(bool firstGame = false, bool starHint = false)
    {
        Game.Start();
        if (!firstGame)
        {
            // The pref and the saved board file are both written before StartBtn is tapped, so the
            // puzzle finds them when it opens.
            PlayerPrefs.SetInt("NewPlayer", 1);
            File.WriteAllText(Path.Combine(Game.DataDir, "PlayerGridData222.txt"), "0\n0\n0|0|1\n3|6|0|0"); // an empty board saved
        }
        // Without this pref, the first seven on the board stops play for the star tip, as
        // TheFirstStarStopsPlayUntilItsTipIsOpened shows.
        if (!starHint) PlayerPrefs.SetInt("fristStar", 1);
        Engine.Wait(3);
        Game.Click("StartBtn");
        Engine.Wait(2);
        return GamePanel.instance;
    }

    /// <summary>Drags the pair so that its first block lands on cell x,y (the pair rides 150 px above the finger).</summary>
    static void DropOn(int x, int y)
    {
        // Subtracting the first block's offset inside the pair gives where the pair's own
        // transform must go, and subtracting 150 up allows for the pair riding above the finger.
        // For example, a cell at (400, 600) with the block 30 px right of the pair's centre gives
        // a drag to (370, 450).
        var p = Grid.Grids[x, y].transform.position - (Plan.Plans[0].blocks[0].transform.position - Plan.Plans[0].transform.position) - Vector3.up * 150;
        Assert.True(Engine.Drag("Plan", p.x, p.y));
    }

    /// <summary>Gives the player a one-block pair of that level, as the tutorial does.</summary>
    static void Single(T t)
    {
        Plan.Plans[0].blocks[0].SetType(t);
        // Plan type 3 is the shape that uses one block. refresh then redraws the pair from node
        // and the block's new type.
        Plan.Plans[0].node = Plan.GetPlanType(3);
        Plan.Plans[0].refresh();
        Engine.Wait(1);
    }

    /// <summary>No exception or error was logged, but the ad stand-in's "none ready".</summary>

    [Fact]
    public void FirstGameRunsTheTutorialIntoGuide2()
    {
        if (Isolated.Run(this)) return;
        Open(firstGame: true);
        Assert.False(Game.Shows("MainPanel"));
        // On a first game the three material targets start at scores 30, 80 and 150, and each has
        // a sprite.
        Assert.Equal(new[] { "30", "80", "150" }, new[] { 1, 2, 3 }.Select(i => Game.Text($"stuff{i}/stuffScore")));
        Assert.All(new[] { 1, 2, 3 }, i => Assert.NotNull(Game.Find($"stuff{i}").GetComponent<UnityEngine.UI.Image>().sprite));
        Assert.False(Game.Shows("RubbishBin"));
        // The tutorial's drops in order: three cells, then a tap that turns the pair, then (3,4).
        // Together they leave a three at (3,4), a score of 9 and the tutorial finished.
        DropOn(3, 6); DropOn(3, 8); DropOn(4, 7);
        Game.Click("Plan");
        DropOn(3, 4);
        Engine.Wait(2);
        Assert.Equal(T.three, Grid.Grids[3, 4].blockType);
        Assert.Equal(9, Global.Score);
        Assert.False(NewPlayer.isNew);
        Assert.True(Game.Shows("RubbishBin"));
        Assert.Contains(2, Player.instance.downIDs);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void ThreeEqualMergeIntoTheNextLevelWithTheirScore()
    {
        if (Isolated.Run(this)) return;
        Open();
        // SetSprite fills a cell directly, so the two twos sit on the board without any merge
        // having run.
        Grid.Grids[3, 4].SetSprite(T.two);
        Grid.Grids[4, 7].SetSprite(T.two);
        Single(T.two);
        DropOn(3, 6);
        // Reads the floating score tag while it still exists. After the longer wait below, the
        // merge has finished.
        Engine.Wait(0.4f);
        Assert.Equal("+6", Game.Text("ScoreTag(Clone)"));
        Engine.Wait(1);
        Assert.Equal(T.three, Grid.Grids[3, 6].blockType);
        Assert.True(Grid.Grids[3, 4].empty && Grid.Grids[4, 7].empty);
        Assert.Equal("6", Game.Text("GamePanel/Score"));
        // Once the pair is used, a new first block is dealt and shown.
        Assert.True(Plan.Plans[0].blocks[0].gameObject.activeSelf);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void SevenMergeGivesAStarAndExplodesTheNeighboursForDoublePoints()
    {
        if (Isolated.Run(this)) return;
        var panel = Open();
        Grid.Grids[3, 4].SetSprite(T.seven);
        Grid.Grids[3, 8].SetSprite(T.seven);
        Grid.Grids[2, 5].SetSprite(T.two);
        Grid.Grids[4, 7].SetSprite(T.three);
        Single(T.seven);
        DropOn(3, 6);
        Engine.Wait(1);
        // Three sevens score 7 each, and the exploded two and three each score double their level:
        // 21 + 4 + 6 = 31.
        Assert.Equal(3 * 7 + 2 * 2 + 3 * 2, Global.Score);
        Assert.Equal(1, Global.Star);
        Assert.Equal(1, panel.superStuffCount);
        // The merged cell, both other sevens and the two exploded neighbours all end empty.
        Assert.True(new[] { (3, 6), (3, 4), (3, 8), (2, 5), (4, 7) }.All(c => Grid.Grids[c.Item1, c.Item2].empty));
        Assert.Equal("1", Game.Text("Star"));
        Engine.Wait(1);
        Assert.Equal("1", Game.Text("superStuff/Count"));
        // The explosion effect has gone once the second wait is over.
        Assert.False(Game.Shows("Bomb3(Clone)"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void TappingThePairTurnsItRound()
    {
        if (Isolated.Run(this)) return;
        Open();
        var plan = Plan.Plans[0];
        plan.blocks[0].SetType(T.one);
        plan.blocks[1].SetType(T.two);
        // Plan type 0 is a two-block shape. Block 0 is a one and block 1 a two.
        plan.node = Plan.GetPlanType(0);
        plan.refresh();
        Engine.Wait(1);
        Game.Click("Plan");
        // One tap turns the pair by 180 degrees, checked to within one degree.
        Assert.Equal(180, plan.transform.eulerAngles.z, 1);
        DropOn(3, 4);
        Engine.Wait(1);
        // After the half turn, the two lands on the target cell (3,4) and the one on (3,6).
        Assert.Equal(T.two, Grid.Grids[3, 4].blockType);
        Assert.Equal(T.one, Grid.Grids[3, 6].blockType);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void AFullBoardEndsTheGame()
    {
        if (Isolated.Run(this)) return;
        Open();
        foreach (var g in Grid.Grids)
            if (g != null && (g.X, g.Y) != (3, 6)) g.SetSprite((T)(g.Y % 3 + 1));
        Single(T.one);
        DropOn(3, 6);
        Engine.Wait(1);
        // The dropped single takes the last empty cell, and with Grid.Empty empty the
        // SettlementPanel opens.
        Assert.Empty(Grid.Empty);
        Assert.True(Game.Shows("SettlementPanel"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void TheBinCountsDownThenOffersAnAdThenAPaymentThenStops()
    {
        if (Isolated.Run(this)) return;
        Open();
        // The bin starts with three uses, and each tap takes one and updates its label.
        Assert.Equal("剩余: 3", Game.Text("RubbishBin/Number"));
        Game.Click("RubbishBin");
        Assert.Equal("剩余: 2", Game.Text("RubbishBin/Number"));
        for (int i = 0; i < 2; i++) Game.Click("RubbishBin");
        Assert.Equal(0, RubbishBin.BinCount);
        // At zero uses the label changes from the count to the ad offer.
        Assert.Equal("看广告恢复3个", Game.Text("RubbishBin/Number"));
        Game.Click("RubbishBin");
        // No rewarded video is ready here, so the tap only logs this message and BinCount stays at
        // zero.
        Assert.Contains("激励广告不可用", Engine.Log);
        // Two ad networks: results that come before any show of their kind reach them without an exception.
        GameObject.Find("LORVOTEC").SendMessage("OnADCallBack", "BannerLoaded");
        GameObject.Find("LORVOTEC").SendMessage("OnADCallBack", "VideoReady");
        // GetTimes is set directly to reach the later stages without any ad. At 1 a tap still
        // leaves BinCount at 0, and at 2 a tap only shows a tag.
        RubbishBin.GetTimes = 1;
        Game.Click("RubbishBin");
        Assert.Equal(0, RubbishBin.BinCount);
        RubbishBin.GetTimes = 2;
        Game.Click("RubbishBin");
        Assert.Equal("本次游戏已全部使用完", Game.Text("TagText(Clone)"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void TheBoardIsSavedAndRestored()
    {
        if (Isolated.Run(this)) return;
        Open();
        Grid.Grids[0, 3].SetSprite(T.four);
        Grid.Grids[6, 9].SetSprite(T.two);
        Global.AddScore(40);
        Global.Star = 2;
        RubbishBin.BinCount = 1;
        // Copies are taken before saving, since Reset and Reflash below replace the pair. Clone
        // keeps the array apart from the live node.
        var node = (int[,])Plan.Plans[0].node.Clone();
        var types = Plan.Plans[0].blocks.Select(b => b.blockType).ToArray();
        Engine.Focus(false); // the app goes to the background: Global saves the board
        // Reset and Reflash wipe the score, star, bin and pair in memory, so everything asserted
        // after LoadAll must come from the file.
        Global.Reset();
        Plan.Plans[0].Reflash();
        Grid.LoadAll();
        Assert.Equal(T.four, Grid.Grids[0, 3].blockType);
        Assert.Equal(T.two, Grid.Grids[6, 9].blockType);
        // With the two cells set above being the only filled ones, 35 empty means the board holds
        // 37 cells.
        Assert.Equal(35, Grid.Empty.Count);
        Assert.Equal((40, 2, 1), (Global.Score, Global.Star, RubbishBin.BinCount));
        Assert.Equal(node, Plan.Plans[0].node);
        // Only the blocks that the shape uses, counted by node's first dimension, must match.
        Assert.Equal(types.Take(node.GetLength(0)), Plan.Plans[0].blocks.Take(node.GetLength(0)).Select(b => b.blockType));
        Plan.Plans[0].node = null; // no pair dealt: the board is still saved whole
        Grid.SaveAll();
        Assert.Equal(7, File.ReadAllLines(Path.Combine(Game.DataDir, "PlayerGridData222.txt")).Length);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void PassingAScoreMarkCollectsItsMaterial()
    {
        if (Isolated.Run(this)) return;
        var panel = Open();
        // The material id is the first index plus 100. The count to expect is what stuff1 shows
        // before any score.
        int id = panel.indexes[0] + 100, num = int.Parse(Game.Text("stuff1/Text"));
        // A score of 30 reaches stuff1's mark, so only Mark1 shows as collected, and the id is
        // written to the ownedMaterial pref.
        Global.AddScore(30);
        Engine.Wait(1);
        Assert.Equal(num, panel.ownedMaterial[id]);
        Assert.True(Game.Shows("Mark1/Geted") && !Game.Shows("Mark2/Geted"));
        Assert.Contains(id.ToString(), PlayerPrefs.GetString("ownedMaterial"));
        Global.AddScore(4000 - Global.Score); // past the table's last segment, which ends at 3100
        Engine.Wait(1);
        Assert.Equal("4000", Game.Text("stuff3/stuffScore"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void LevelPanelPicksAnOpenLevelAndStartsThePuzzle()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("LevelBtn");
        Game.Click("Level2Btn");
        Assert.Equal(1, LevelPanel.level);
        // Raising MaxLevel opens level 3, so Level3Btn can pick it. On start, the level pref is
        // then stored as 3.
        Player.instance.MaxLevel = 3;
        Game.Click("Level3Btn");
        Game.Click("LevelPanel/CloseBtn");
        Assert.Equal("初级设计师", Game.Find("LevelBtn").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Game.Click("LevelBtn");
        Game.Click("LevelPanel/StartBtn");
        Game.Click("SelectDialog/YesBtn");
        Engine.Wait(2);
        Assert.True(Game.Shows("GamePanel") && !Game.Shows("LevelPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void BackAsksFirstThenSavesAndReturnsToMainPanel()
    {
        if (Isolated.Run(this)) return;
        Open();
        Game.Click("back");
        // Closing the dialog keeps the puzzle open. YesBtn below saves the board file before
        // MainPanel returns.
        Game.Click("Dialog/CloseBtn");
        Assert.False(Game.Shows("Dialog"));
        Game.Click("back");
        Game.Click("Dialog/YesBtn");
        Engine.Wait(1);
        Assert.True(Game.Shows("MainPanel") && !Game.Shows("GamePanel"));
        Assert.True(File.Exists(Path.Combine(Game.DataDir, "PlayerGridData222.txt")));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void GetClothNeedsMoreThan5000AndATargetTellsItsMark()
    {
        if (Isolated.Run(this)) return;
        Open();
        // Turns guiding off, so no guide step takes the taps below.
        Player.instance.guiding = false;
        Game.Click("GetCloth");
        Assert.Equal("最高分达到5000分可以领取", Game.Text("GetClothInfo"));
        Game.Click("CloseClothPanelRoot");
        Game.Click("stuff2");
        Assert.Equal("达到80积分即可获得以上奖励哦！分数越高奖励越多！", Game.Text("StuffTipInfo"));
        Game.Click("StuffTipYesBtn");
        // A score of 5001 passes the 5000 needed, so GetCloth gives cloth 10301 and then hides
        // itself.
        Global.AddScore(5001);
        Game.Click("GetCloth");
        Assert.Equal("恭喜获得了女皇套装", Game.Text("GetClothInfo"));
        Assert.Contains(10301, Player.instance.allClothes);
        Assert.False(Game.Shows("GetCloth"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void TheFirstStarStopsPlayUntilItsTipIsOpened()
    {
        if (Isolated.Run(this)) return;
        Open(starHint: true);
        // Open left fristStar unset, so the first seven on the board brings the star tip. The tip
        // stops dragging until bilinStar is tapped.
        Grid.Grids[3, 6].SetSprite(T.seven);
        Engine.Wait(1);
        Assert.False(NewPlayer.canDrag);
        Game.Click("bilinStar");
        Assert.True(NewPlayer.canDrag);
        Assert.True(Game.Shows("TipGridForm(Clone)"));
        // Samples cell (1,2) of the tip board over ninety frames. The tip's animation must show it
        // only empty or at seven.
        var seen = Enumerable.Range(0, 90).Select(i => { Engine.Step(); return TipGrid.Grids[1, 2].blockType; }).Distinct().OrderBy(t => t);
        Assert.Equal(new[] { T.none, T.seven }, seen);
        // Checked once after the sampling: at most one Bomb3 effect exists.
        Assert.True(Object.FindObjectsOfType<Effect>().Count(e => e.name == "Bomb3(Clone)") <= 1);
        Game.Click("TipGridForm(Clone)/CloseBtn");
        Assert.False(Game.Shows("TipGridForm(Clone)"));
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void TryAgainFormGoesOnOnceThenStartsAgain()
    {
        if (Isolated.Run(this)) return;
        Open();
        Global.AddScore(12);
        // OverInfoForm is created first. TryAgainForm's Info then shows the score 12 between tags.
        OverInfoForm.Create();
        TryAgainForm.Create();
        Engine.Wait(1);
        Assert.Contains(">12<", Game.Text("TryAgainForm(Clone)/Info"));
        Game.Click("GoesOn");
        Assert.False(Game.Shows("TryAgainForm(Clone)"));
        // A second TryAgainForm comes without GoesOn, so going on is offered only once.
        TryAgainForm.Create();
        Engine.Wait(1);
        Assert.False(Game.Shows("GoesOn"));
        Game.Click("TryAgain");
        Engine.Wait(1.5f);
        Assert.False(Game.Shows("TryAgainForm(Clone)") || Game.Shows("OverInfoForm(Clone)"));
        Assert.Equal(0, Global.Score);
        // Cast enumerates the 2D array row by row, so this fills the first nine non-null cells.
        // GameGo then leaves six of them full.
        foreach (var g in Grid.Grids.Cast<Grid>().Where(g => g != null).Take(9)) g.SetSprite(T.one);
        TryAgainForm.GameGo();
        Engine.Wait(1);
        Assert.Equal(6, Grid.Full.Count);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void StartGameHoldsTimeUntilATap()
    {
        if (Isolated.Run(this)) return;
        Open();
        Grid.Grids[3, 6].SetSprite(T.five);
        // The board is saved and memory reset, so StartGame must bring the five at (3,6) back from
        // the file. StartGame holds timeScale at 0 until Engine.Tap, then removes its own object.
        Grid.SaveAll();
        Global.Reset();
        new GameObject("StartGame").AddComponent<StartGame>();
        Engine.Step();
        Assert.Equal(0, Time.timeScale);
        Engine.Tap();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(T.five, Grid.Grids[3, 6].blockType);
        Assert.Null(GameObject.Find("StartGame"));
        Game.NoErrorsBesideNoAd();
    }
}
