// Rules of the game's own code that need no scene: tables, the bag, dressing, coins and experience.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests game rules that need no scene: collections, table setup, dressing, owning and making
/// clothes, and experience. InTemp points both the working directory and
/// Application.persistentDataPath at a new folder, so save files from different facts never meet.
/// Table registers a table under its type in TemplateManager.TemplateDataDic before Init, so code
/// that looks tables up by type finds it. The facts that set Player.instance, call InTemp or call
/// Table run inside Isolated.Run.
/// </summary>
public class RulesTests
{
    /// <summary>A fresh temp folder as the current directory (where the save file lands) and as PlayerPrefs' folder.</summary>
    internal static void InTemp()
    {
        var d = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        // The save file is written relative to the current directory, so changing it sends the
        // file to the new folder.
        Directory.SetCurrentDirectory(d);
        Application.persistentDataPath = d;
    }

    internal static T Table<T, R>(params R[] rows) where T : TemplateDict<int, R>
    {
        var t = ScriptableObject.CreateInstance<T>();
        t.data = rows;
        // Registered before Init and keyed by typeof(T), so lookups by table type return this
        // instance.
        TemplateManager.TemplateDataDic[typeof(T)] = t;
        t.Init();
        return t;
    }

    /// <summary>
    /// onClothChanged is set after AfterInit, so the defaults put on there are not recorded. Only
    /// later changes reach events.
    /// </summary>
    static Pet Dressed(List<string> events)
    {
        var pet = new Pet(Gender.FEMALE);
        pet.AfterInit();
        pet.onClothChanged = (t, id) => events.Add(t + " " + id);
        return pet;
    }

    [Fact]
    public void DictionaryExKeepsInsertionOrderThroughIndexerAndRemove()
    {
        var d = new DictionaryEx<int, string>();
        // Writing d[3] = "C" replaces the value without moving key 3, and Remove drops key 1 from
        // mList, leaving 3 and then 2.
        d[3] = "c"; d.Add(1, "a"); d[2] = "b"; d[3] = "C";
        d.Remove(1);
        Assert.Equal(new[] { 3, 2 }, d.mList);
        Assert.Equal("C", d[3]);
    }

    [Fact]
    public void ClothTableKeepsFirstOfDuplicateIdsAndGroupsByGenderAndLevelWithoutDefaults()
    {
        var t = ScriptableObject.CreateInstance<ClothInfoData>();
        t.data = new[] {
            new ClothInfo { ID = 10000, Gender = 2, Level = 1 }, new ClothInfo { ID = 21, Gender = 2, Level = 1, Name = "first" },
            new ClothInfo { ID = 21, Gender = 2, Level = 1, Name = "second" }, new ClothInfo { ID = 22, Gender = 1, Level = 2 } };
        // ID 10000 is left out of the gender lists. Both rows with ID 21 go into femaleCloth[1],
        // while GetTemplate returns the first one.
        t.Init();
        Assert.Equal("first", t.GetTemplate(21).Name);
        Assert.Null(t.GetTemplate(99));
        Assert.Equal(new[] { 21, 21 }, t.femaleCloth[1].ConvertAll(c => c.ID));
        // Gender 1 files a row under maleCloth and Gender 2 under femaleCloth.
        Assert.Equal(22, Assert.Single(t.maleCloth[2]).ID);
    }

    [Fact]
    public void DressTakesOffShirtAndTrousersAndShirtTakesOffDressRefillingTrousers()
    {
        var ev = new List<string>();
        var pet = Dressed(ev);
        // Keys are ClothType values: Dress 1, Shirt 3, Trousers 4 and Ornament 7, as the later
        // assertions show. Slots 0, 3 and 4 hold the defaults 10002, 10000 and 10001.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [3] = 10000, [4] = 10001 }, pet.wearing);
        pet.ChangeCloth(ClothType.Dress, 500);
        // Both clashing pieces come off, as id 0, before the dress goes on.
        Assert.Equal(new[] { "Shirt 0", "Trousers 0", "Dress 500" }, ev);
        ev.Clear();
        pet.ChangeCloth(ClothType.Shirt, 7);
        // The shirt takes the dress off, and then the default trousers 10001 return because the
        // dress had removed them.
        Assert.Equal(new[] { "Dress 0", "Shirt 7", "Trousers 10001" }, ev);
        // The Dress key stays as 0 rather than being removed.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [1] = 0, [3] = 7, [4] = 10001 }, pet.wearing);
    }

    [Fact]
    public void WearingTheSameDressAgainTakesItOffAndTheDefaultsReturn()
    {
        var pet = Dressed(new List<string>());
        pet.ChangeCloth(ClothType.Dress, 500);
        pet.ChangeCloth(ClothType.Dress, 500);
        // Wearing the same id a second time takes it off, and the default shirt and trousers come
        // back.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [1] = 0, [3] = 10000, [4] = 10001 }, pet.wearing);
    }

    [Fact]
    public void ResetClothTakesOffEverythingAndPutsOnTheDefaults()
    {
        if (Isolated.Run(this)) return;
        var ev = new List<string>();
        var pet = Dressed(ev);
        pet.ChangeCloth(ClothType.Dress, 500);
        pet.ChangeCloth(ClothType.Ornament, 70);
        ev.Clear();
        pet.ResetCloth();
        Assert.Contains("Ornament 0", ev);
        // ResetCloth leaves the taken-off slots as 0 rather than removing them.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [1] = 0, [3] = 10000, [4] = 10001, [7] = 0 }, pet.wearing);
    }

    [Fact]
    public void CheckDelTakesOffDeletedClothes()
    {
        if (Isolated.Run(this)) return;
        // A new Player.instance with dress 500 in deletedCloth, which the pet's CheckDel reads.
        Player.instance = new Player();
        Player.instance.deletedCloth.Add(500);
        var pet = Dressed(new List<string>());
        pet.ChangeCloth(ClothType.Dress, 500);
        pet.ChangeCloth(ClothType.Ornament, 70);
        pet.CheckDel();
        // Only the deleted dress 500 comes off. Ornament 70 stays on.
        Assert.Equal(new Dictionary<int, int> { [0] = 10002, [1] = 0, [3] = 10000, [4] = 10001, [7] = 70 }, pet.wearing);
    }

    [Fact]
    public void GetClothOwnsAClothOnceAndFilesItByGender()
    {
        var p = new Player();
        int calls = 0;
        p.GetCloth(new ClothInfo { ID = 31, Gender = 1, Type = 3 }, () => calls++);
        // The same id a second time adds nothing and does not run the callback. Gender 1 files
        // under maleClothes and Gender 2 under femaleClothes, and Type 3 is Shirt.
        p.GetCloth(new ClothInfo { ID = 31, Gender = 1, Type = 3 }, () => calls++);
        p.GetCloth(new ClothInfo { ID = 32, Gender = 2, Type = 3 }, null);
        Assert.Equal(1, calls);
        Assert.Equal(new[] { 31, 32 }, p.allClothes);
        Assert.Equal(new[] { 31 }, p.maleClothes[ClothType.Shirt]);
        Assert.Equal(new[] { 32 }, p.femaleClothes[ClothType.Shirt]);
    }

    [Fact]
    public void CostItemTakesPriceAndMaterialsAndStartsMaking()
    {
        if (Isolated.Run(this)) return;
        InTemp();
        var p = new Player();
        p.LoadData();
        int coins = -1;
        p.coinCallBack = c => coins = c;
        // AddItem adds to the existing count, so item 101 holds 5.
        p.AddItem("101", 2); p.AddItem("101", 3); p.AddItem("102", 1);
        p.AddCoin(100);
        bool done = false;
        // NeedItems is a list of id:count pairs split by semicolons. 101:4 takes 5 down to 1,
        // 102:1 takes 1 down to 0, and Price 30 takes 100 coins down to 70.
        p.CostItem(new ClothInfo { ID = 41, Price = 30, NeedItems = "101:4;102:1" }, () => done = true);
        Assert.True(done);
        Assert.Equal(70, coins);
        Assert.Equal(1, p.items["101"]);
        Assert.Equal(0, p.items["102"]);
        Assert.True(p.doingClothes.ContainsKey(41));
    }

    [Fact]
    public void ExpLevelsUpAtMaxExpCarryingTheRestAndStopsAtLevelFive()
    {
        if (Isolated.Run(this)) return;
        InTemp();
        // Only levels 1 and 4 have rows in the level table.
        Table<LevelInfoData, LevelInfo>(new LevelInfo { Level = 1, MaxExp = 10 }, new LevelInfo { Level = 4, MaxExp = 40 });
        var p = new Player();
        p.LoadData();
        p.Exp = 9;
        Assert.Equal((1, 9), (p.MaxLevel, p.Exp));
        // 13 against level 1's MaxExp of 10 goes up one level with 3 carried over.
        p.Exp = 13;
        Assert.Equal((2, 3), (p.MaxLevel, p.Exp));
        p.MaxLevel = 4;
        p.Exp = 45;
        Assert.Equal((5, 1), (p.MaxLevel, p.Exp));
        // At level five the setter leaves both level and Exp unchanged, so 100 is not stored.
        p.Exp = 100;
        Assert.Equal((5, 1), (p.MaxLevel, p.Exp));
    }
}
