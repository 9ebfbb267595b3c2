// Dress-up on MainPanel's cloth page: part tabs, wearing and taking off, Reset, suits, and the figure swap.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DressUpTests
{
    const string Item = "Viewport/SelectedCloth/ClothPrefab(Clone)";

    /// <summary>
    /// The entry path with "#" and the index appended.
    /// </summary>
    static GameObject Listed(int n) => Game.Find(Item + "#" + n);
    static string Name(int n) => Listed(n).FindChild<Text>("ClothName").text;
    static bool Marked(int n) => Listed(n).transform.Find("SelectedClothImage") != null;
    /// <summary>
    /// Null only when no object is found at that path under FemaleRoot.
    /// </summary>
    static string Slot(string name) => Game.Find("ClothPanel/FemaleRoot/" + name)?.GetComponent<Image>().sprite.name;

    /// <summary>
    /// Starts the game, waits 3 seconds and gives two hairs, 11001 and 12001, with no callback.
    /// </summary>
    static void OwnTwoHairs()
    {
        Game.Start();
        Engine.Wait(3);
        Player.instance.GetCloth(11001, null);
        Player.instance.GetCloth(12001, null);
    }

    [Fact]
    public void PartTabsListOwnedClothesThatAreWornSwitchedTakenOffResetAndWornAsSuit()
    {
        if (Isolated.Run(this)) return;
        OwnTwoHairs();
        Game.Click("FemaleBtns/Coat");
        // Only hairs are owned, so the coat tab shows the empty marker.
        Assert.True(Game.Shows("NoItem"));
        Game.Click("FemaleBtns/Hair");
        Assert.False(Game.Shows("NoItem"));
        Assert.Equal("波浪卷发", Name(2));
        Game.Click(Item + "#2");
        // This hair fills both Hair and the second layer Hair1.
        Assert.Equal(("F_Hair_12001", "F_Hair_12001_2"), (Slot("Hair"), Slot("Hair1")));
        Assert.Equal(new Vector2(0, 250), Game.Find("ClothPanel/FemaleRoot/Hair").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(9, Game.Find("ClothPanel/FemaleRoot/Hair").GetComponent<Canvas>().sortingOrder);
        Assert.True(Marked(2));
        Game.Click(Item + "#1");
        // 11001 has no second layer, so Hair1 is empty and the mark moves to the first entry.
        Assert.Equal(("F_Hair_11001", null), (Slot("Hair"), Slot("Hair1")));
        Assert.True(Marked(1) && !Marked(2));
        // Clicking the worn entry again takes it off, and the default hair 10002 with its second
        // layer returns.
        Game.Click(Item + "#1");
        Assert.Equal(("F_Hair_10002", "F_Hair_10002_2"), (Slot("Hair"), Slot("Hair1")));
        Assert.False(Game.Shows("SelectedClothImage"));
        Game.Click(Item + "#2");
        // Reset brings the default hair back after 12001 was worn.
        Game.Click("ResetFeamleBtn");
        Assert.Equal("F_Hair_10002", Slot("Hair"));
        Game.Click("FemaleBtns/Suit");
        // The suit name carries owned over total parts, here 1 of 4.
        Assert.Equal("清新学院(1/4)", Name(1));
        Game.Click(Item + "#1");
        Assert.Equal(("F_Hair_11001", "F_Shirt_10000"), (Slot("Hair"), Slot("Shirt")));
        Assert.Equal(11001, Player.instance.female.wearing[0]);
        // The fourth suit is not available and opens a selection dialog instead.
        Game.Click(Item + "#4");
        Assert.True(Game.Shows("SelectDialog"));
        Game.NoErrors();
    }

    [Fact]
    public void TappingTheMaleFigureShowsItsEmptyListAndTheFemaleBringsHersBack()
    {
        if (Isolated.Run(this)) return;
        OwnTwoHairs();
        // The one-second wait lets the male figure move into place before its position and list
        // are checked.
        Game.Click("ClothPanel/MaleRoot");
        Engine.Wait(1);
        Assert.Same(Player.instance.male, Player.instance.activePet);
        Assert.Equal(Game.Find("MaleSelectedPos").transform.position, Game.Find("ClothPanel/MaleRoot").transform.position);
        Assert.True(Game.Shows("NoItem"));
        Assert.Equal(Game.Find("BtnsOpen").transform.position, Game.Find("MaleBtns").transform.position);
        Game.Click("MaleBtns/Coat");
        Assert.True(Game.Shows("NoItem") && Game.Shows("MaleBtns/Coat/Selected") && !Game.Shows("MaleBtns/Hair/Selected"));
        // Reset with the male active still leaves the female's hair slot showing the default.
        Game.Click("ResetFeamleBtn");
        Assert.Equal("F_Hair_10002", Slot("Hair"));
        Game.Click("ClothPanel/FemaleRoot");
        Engine.Wait(1);
        Assert.Same(Player.instance.female, Player.instance.activePet);
        Assert.Equal("清爽马尾", Name(1));
        Game.Click(Item + "#2");
        Game.Click("ClothPanel/MaleRoot");
        Engine.Wait(1);
        Game.Click("MaleBtns/Suit");
        Game.Click(Item + "#1"); // a suit worn by the male leaves the female's outfit on
        Assert.Equal("F_Hair_12001", Slot("Hair"));
        Game.NoErrors();
    }
}
