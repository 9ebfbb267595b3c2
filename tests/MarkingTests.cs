// Marking the worn outfit, the photograph, and the new player's gift after the first marking.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks marking through MarkingBtn2: the outfit drawn, the score, rank and category after the
/// wait, the photo file with PhotographPanel, and the new player's gift that is given only once.
/// Each fact starts the game in an isolated load with a new data folder, so coins, items and
/// downIDs begin from the game's defaults.
/// </summary>
public class MarkingTests
{
    /// <summary>
    /// One full marking. The seven-second wait lets the score and the photograph finish, then both
    /// panels are closed with their BackBtn, the photograph first.
    /// </summary>
    static void MarkAndGoBack()
    {
        Game.Click("MarkingBtn2");
        Engine.Wait(7);
        Game.Click("PhotographPanel/BackBtn");
        Game.Click("MarkingPanel/BackBtn");
    }

    [Fact]
    public void WornOutfitIsScoredToItsRankAndBestCategory()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        // Puts pieces 10301, 10303, 10304 and 10305 on over the defaults. The expected score 28400
        // and rank S are what the game's tables give for this set.
        Player.instance.ChangeCloth(ClothType.Dress, 10301);
        Player.instance.ChangeCloth(ClothType.Coat, 10303);
        Player.instance.ChangeCloth(ClothType.Shose, 10304);
        Player.instance.ChangeCloth(ClothType.Ornament, 10305);
        Game.Click("MarkingBtn2");
        Assert.Equal("F_Ornament_10305", Game.Find("MarkingPanel/FemaleRoot/Ornament").GetComponent<Image>().sprite.name);
        // No socks are worn in this outfit, so that slot stays hidden.
        Assert.False(Game.Shows("MarkingPanel/FemaleRoot/Socks"));
        Engine.Wait(7);
        Assert.Equal("28400", Game.Text("MarkingPanel/Score"));
        Assert.True(Game.Shows("Rank/S"));
        Assert.False(Game.Shows("Rank/A"));
        Assert.Equal("华丽", Game.Text("Type/type"));
        Assert.True(Game.Shows("PhotographPanel"));
        // By the time PhotographPanel shows, the photograph has been written to
        // Global.ShareImageName.
        Assert.True(File.Exists(Global.ShareImageName));
        Game.NoErrors();
    }

    [Fact]
    public void PhotoIsWrittenAndPhotographPanelGoesBackToMainPanel()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        Game.Click("PhotoBtn1");
        Engine.Wait(3);
        // The image lands in the data folder that Game.Start chose, so each run's photo is its
        // own.
        Assert.Equal(Game.DataDir, Path.GetDirectoryName(Global.ShareImageName));
        Assert.True(File.Exists(Global.ShareImageName));
        Assert.False(Game.Shows("MainPanel"));
        Game.Click("PhotographPanel/ShareBtn");
        Game.Click("PhotographPanel/BackBtn");
        Assert.True(Game.Shows("MainPanel"));
        Assert.False(Game.Shows("PhotographPanel"));
        Game.NoErrors();
    }

    [Fact]
    public void NewPlayerGiftIsGivenOnce()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        MarkAndGoBack();
        // The gift gives 1000 coins, five of item 106 and id 4 in downIDs. The second marking must
        // neither offer it again nor add coins.
        Game.Click("GetBtn");
        Assert.Equal(1000, Player.instance.GetCoinInt());
        Assert.Equal(5, Player.instance.GetItemNum("106"));
        Assert.Contains(4, Player.instance.downIDs);
        Game.Click("GiftPanel/CloseBtn");
        MarkAndGoBack();
        Assert.False(Game.Shows("NewCommerPanel"));
        Assert.Equal(1000, Player.instance.GetCoinInt());
        Game.NoErrors();
    }
}
