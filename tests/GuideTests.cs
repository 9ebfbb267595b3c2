// The guides: GuidePanel leads through the Guide table's steps, ends, and a finished guide is saved.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the first guide through its steps with Game and Engine. At each step it checks that
/// ClickTarget sits within one unit of the step's target and that the step's bubble holds the
/// expected text. Each fact runs through Isolated.Run, so statics such as Player.instance start
/// fresh. The restart fact needs two loads that share one data folder. It passes that folder
/// through the GUIDE_TEST_DIR environment variable, because each load has its own copy of every
/// static field.
/// </summary>
public class GuideTests
{
    /// <summary>
    /// Read on each use rather than stored, so each isolated session sees the folder that the outer
    /// test set before it called Isolated.Run.
    /// </summary>
    static string Dir => Environment.GetEnvironmentVariable("GUIDE_TEST_DIR");

    /// <summary>ClickTarget lies over the target and the step's bubble shows its text.</summary>
    static void Step(string target, string bubble, string text)
    {
        // Both values are world positions, so the check holds whatever parents ClickTarget and the
        // target sit under.
        Assert.True(Vector3.Distance(Game.Find("ClickTarget").transform.position, Game.Find(target).transform.position) < 1);
        Assert.Equal(text, Game.Text(bubble));
    }

    /// <summary>
    /// Runs guide 1's three steps in order. StepOverButton is hidden on the first step, and the
    /// second step is left through StepOverButton after HeadIcon is tapped.
    /// </summary>
    static void Guide1()
    {
        Step("CloseWelComePanel", "BLText", "欢迎来到设计工作室！点这里开始吧");
        Assert.False(Game.Shows("StepOverButton"));
        Game.Click("CloseWelComePanel");
        Step("HeadIcon", "TRText", "这是你的设计师等级，玩消除游戏就能升级");
        Assert.False(Game.Shows("BLText"));
        Game.Click("HeadIcon");
        Game.Click("StepOverButton");
        Step("StartBtn", "TLText", "点击开始，去收集做衣服的材料吧！");
        Game.Click("StartBtn");
    }


    [Fact]
    public void Guide1LeadsFromTheFirstStartToThePuzzleAndCloses()
    {
        // Outside the isolated load this call reruns the fact in a fresh load and returns true, so
        // the body below runs only once, inside that load.
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Assert.True(Player.instance.guiding);
        var target = Game.Find("CloseWelComePanel").GetComponent<RectTransform>();
        target.pivot = Vector2.zero; // a target pivoted at its corner: ClickTarget lies over its middle
        // One engine step, so the assertion sees ClickTarget as placed after the pivot change.
        Engine.Step();
        // With the pivot at (0,0), position is the lower-left corner, so the middle is that corner
        // plus half the size times lossyScale. For example, a 200 by 100 rect at scale 1 gives an
        // offset of (100, 50).
        var middle = target.position + new Vector3(target.sizeDelta.x / 2 * target.lossyScale.x, target.sizeDelta.y / 2 * target.lossyScale.y);
        Assert.True(Vector3.Distance(Game.Find("ClickTarget").transform.position, middle) < 1);
        // Puts the centred pivot back before Guide1, whose Step checks compare against the
        // target's position itself.
        target.pivot = new Vector2(0.5f, 0.5f);
        Engine.Step();
        Guide1();
        Assert.True(Game.Shows("GamePanel"));
        Assert.False(Game.Shows("GuidePanel"));
        Assert.False(Player.instance.guiding);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void AFinishedGuideIsNotRepeatedAfterARestart()
    {
        Environment.SetEnvironmentVariable("GUIDE_TEST_DIR", Path.Combine(Path.GetTempPath(), "guide-test-" + Guid.NewGuid().ToString("N")));
        // The two sessions run one after the other in separate loads. The second can only find the
        // finished guide if the first one wrote it into the shared folder.
        Isolated.Run(this, nameof(FirstSession));
        Isolated.Run(this, nameof(SecondSession));
    }

    public void FirstSession()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        Guide1();
        Engine.Quit();
    }

    public void SecondSession()
    {
        Game.Start(dataDir: Dir);
        Engine.Wait(3);
        Assert.False(Game.Shows("GuidePanel"));
        // The finished guide's id is in downIDs, so asking for guide 1 again must neither open
        // GuidePanel nor set guiding.
        Assert.Contains(1, Player.instance.downIDs);
        Player.instance.StartGuide(1);
        Engine.Wait(1);
        Assert.False(Game.Shows("GuidePanel"));
        Assert.False(Player.instance.guiding);
        Game.NoErrorsBesideNoAd();
    }

    [Fact]
    public void AStepWaitsForItsPanelToOpen()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        // Marks the puzzle tutorial as done, so Guide1's StartBtn tap opens the puzzle without it.
        PlayerPrefs.SetInt("NewPlayer", 1);
        Guide1();
        Engine.Wait(2);
        Assert.False(Game.Shows("MainPanel"));
        // Guide 4's first target is ChangeClothBtn on MainPanel, which is closed now. GuidePanel
        // shows without a ClickTarget until back and YesBtn bring MainPanel up again.
        Player.instance.StartGuide(4);
        Engine.Wait(1);
        Assert.True(Game.Shows("GuidePanel"));
        Assert.False(Game.Shows("ClickTarget"));
        Game.Click("back");
        Game.Click("YesBtn");
        Step("ChangeClothBtn", "TLText", "去换装间试试新衣服吧");
        Game.NoErrorsBesideNoAd();
    }
}
