// The save file: CSData through SaveLoad, and the player's state through it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the save file through SaveLoad: CSData written by Save and read back, loads that must
/// come back null, and a Player saved and then loaded into a new Player. Each fact calls
/// RulesTests.InTemp, so CSData.dat in the current directory starts absent. Each runs inside
/// Isolated.Run, so the table registry and other statics start fresh.
/// </summary>
public class SaveTests
{
    static CSData Load() => (CSData)SaveLoad.LoadData(typeof(CSData));

    [Fact]
    public void EveryFieldRoundTripsButTheFirstLoadOnADeviceResetsLevelAndBoxes()
    {
        if (Isolated.Run(this)) return;
        RulesTests.InTemp();
        var d = new CSData();
        int i = 0;
        foreach (var f in typeof(CSData).GetFields())
        {
            i++;
            // Every public field gets a value unique to its position: an int gets i, a long gets
            // 1000 + i, a bool gets true, and anything else gets "s" + i. For example, a long
            // third field gets 1003.
            f.SetValue(d, f.FieldType == typeof(int) ? i : f.FieldType == typeof(long) ? 1000L + i : f.FieldType == typeof(bool) ? true : (object)("s" + i));
        }
        d.Save();
        var first = Load();
        // The first load here resets maxLevel to 1 and unlockBox to "00000". A second load returns
        // every field as saved.
        Assert.Equal((1, "00000"), (first.maxLevel, first.unlockBox));
        var again = Load();
        foreach (var f in typeof(CSData).GetFields()) Assert.Equal(f.GetValue(d), f.GetValue(again));
    }

    [Fact]
    public void LoadIsNullForAMissingBrokenOrForeignFile()
    {
        if (Isolated.Run(this)) return;
        RulesTests.InTemp();
        Assert.Null(SaveLoad.LoadData(typeof(CSData)));
        // Eight bytes that do not form a save, so the load must come back null.
        File.WriteAllBytes("CSData.dat", new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 });
        Assert.Null(SaveLoad.LoadData(typeof(CSData)));
        // SaveData writes to the same CSData.dat, as the length check shows. Loading it as CSData
        // then meets another type and returns null.
        SaveLoad.SaveData(new List<int> { 1 }, typeof(List<int>));
        Assert.True(new FileInfo("CSData.dat").Length > 8);
        Assert.Null(SaveLoad.LoadData(typeof(CSData)));
    }

    [Fact]
    public void PlayerStateRoundTripsAndDeletedClothesAreSetAsideOnLoad()
    {
        if (Isolated.Run(this)) return;
        RulesTests.InTemp();
        // Set before LoadData. The first fact shows that a first load can reset the level and
        // boxes.
        PlayerPrefs.SetInt("CSFirst", 1);
        RulesTests.Table<LevelInfoData, LevelInfo>(new LevelInfo { Level = 1, MaxExp = 10 });
        RulesTests.Table<ClothInfoData, ClothInfo>(new ClothInfo { ID = 51, Gender = 2, Type = 7 }, new ClothInfo { ID = 52, Gender = 2, Type = 7 });
        // Cloth 52 is owned and listed as deleted, 53 is being made and listed as deleted, and 54
        // is being made and not listed.
        RulesTests.Table<ClothDeleteInfo1Data, ClothDeleteInfo1>(new ClothDeleteInfo1 { ID = 52 }, new ClothDeleteInfo1 { ID = 53 });
        var p = new Player();
        p.LoadData();
        p.AddItem("102", 3); p.AddItem("101", 2);
        p.AddCoin(7);
        p.Exp = 13;
        p.boxState[2] = true;
        p.GetCloth(51, null); p.GetCloth(52, null);
        p.doingClothes[53] = 1; p.doingClothes[54] = 2;
        p.female.wearing = new Dictionary<int, int> { [1] = 500 };
        p.downIDs.Add(3);
        p.SaveData();

        var q = new Player();
        q.LoadData();
        Assert.Equal(new[] { "102", "101" }, q.items.mList);
        // Exp 13 against MaxExp 10 gives level 2 with 3 left.
        Assert.Equal((7, 2, 3), (q.GetCoinInt(), q.MaxLevel, q.Exp));
        Assert.Equal(new[] { false, false, true, false, false }, q.boxState);
        Assert.Equal(new[] { 51, 52 }, q.allClothes);
        Assert.Equal(new[] { 51 }, q.femaleClothes[ClothType.Ornament]);
        // Cloth 52 stays in allClothes but leaves the female wardrobe, 53 leaves doingClothes, and
        // both end up in deletedCloth.
        Assert.Equal(new[] { 52, 53 }, q.deletedCloth);
        Assert.Equal(new[] { 54 }, q.doingClothes.Keys);
        // The saved wearing held only slot 1. After loading, slot 0 gains 10002 while shirt and
        // trousers stay off beside the dress, and male gets all three defaults.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [1] = 500 }, q.female.wearing);
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [3] = 10000, [4] = 10001 }, q.male.wearing);
        Assert.Equal(new[] { 3 }, q.downIDs);
    }
}
