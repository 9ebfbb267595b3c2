/*
 * Holds one player's runtime state in memory and mirrors it into a CSData record: bag items,
 * owned, crafting and deleted clothes, per-gender wearing sets, coins, level and experience,
 * sign-in, purchase and guide progress. Player.Init creates the static instance, loads CSData and
 * unpacks its JSON strings into collections, then starts a repeating timer that checks crafts in
 * progress. Crafting starts in CostItem, which takes coins and materials and stamps a start tick;
 * CheckDoingClothOver then compares elapsed ticks with the level's cost time. Clothes listed in
 * the delete table are set aside at load and refunded through CheckDelete and GiveAward. SaveData
 * packs the collections back into CSData and writes it out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player{

    /// <summary>
    /// Invoked with false after every AddItem; a null callback is skipped.
    /// </summary>
    public Action<bool> addItemCallBack;
    /// <summary>
    /// Adds num to the count for itemID, creating the entry if it is absent, then reserializes the
    /// whole bag into playerData.bagData. Example: with a bag of {102:3}, AddItem("102", 8) leaves
    /// 11. Nothing is written to disk here; that happens when playerData.Save runs.
    /// </summary>
    public void AddItem(string itemID , int num = 1)
    {
        if(items.ContainsKey(itemID))
        {
            items[itemID] += num;
        }else
        {
            items[itemID] = num;
        }
        SaveBagData();
        if(addItemCallBack !=null)
        {
            addItemCallBack (false);
        }
    }

    /// <summary>
    /// An unknown ID leaves count at 0, so missing items read as zero.
    /// </summary>
    public int GetItemNum(string itemID)
    {
        int count = 0;
        items.TryGetValue(itemID, out count);
        return count;
    }

    public Action<string,int> removeItemCallBack;
    /// <summary>
    /// Subtracts only when the current count covers num, then reports the item and amount through
    /// removeItemCallBack. Otherwise it returns false and leaves the bag unchanged. Unlike AddItem,
    /// it does not refresh bagData.
    /// </summary>
    public bool UseItem(string itemID,int num = 1)
    {
        int count = GetItemNum (itemID);
        if (count >= num) {
            items [itemID] -= num;
			removeItemCallBack (itemID,num);
			return true;
		} else {
			return false;
		}
    }

    /// <summary>
    /// Applies the same test as UseItem without changing the bag.
    /// </summary>
    public bool CheckItemEnough(string itemID, int num = 1)
    {
        int count = GetItemNum(itemID);
        if (count >= num)
        {
            return true;
        }else
        {
            return false;
        }
    }
    /// <summary>
    /// 返回值是需要的材料
    /// </summary>
    /// <returns>The cloth need items.</returns>
    /// <param name="clothInfo">Cloth info.</param>
    public Dictionary<string,int> GetClothNeedItems(ClothInfo clothInfo)
    {
        // NeedItems has the form id:count;id:count, so "102:3;103:1" gives {102:3, 103:1}. Every
        // entry needs a colon. If an id appears twice, the later count overwrites the earlier one.
        Dictionary<string,int> retDict = new Dictionary<string, int>();
        string[] needs = clothInfo.NeedItems.Split(';');
        foreach (var item in needs)
        {
            string[] need = item.Split(':');
            retDict [need [0]] = need[1].IntParse();
        }

        return retDict;
    }

    public bool paying;
    /// <summary>
    /// Takes the price and every listed material without checking coins or item counts, then
    /// records a craft start. The bag JSON is refreshed only by a later SaveBagData. A cloth that
    /// is already crafting makes the Dictionary.Add in AddDoingCloth throw.
    /// </summary>
    public void CostItem(ClothInfo clothInfo, Action action)
    {
        CostCoin(clothInfo.Price);
        Dictionary<string,int> needItems = GetClothNeedItems(clothInfo);
        foreach (var item in needItems)
        {
            items[item.Key] -= item.Value;
        }

        AddDoingCloth(clothInfo.ID);

        action();
    }

    public void GetCloth(int clothID, Action action)
    {
        // An ID with no ClothInfo template is ignored, and action is not called.
        ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothID);
        if (info != null)
        {
            GetCloth(info, action);
        }
    }

    public void GetCloth(ClothInfo clothInfo, Action action)
    {
        // Granting is idempotent. A second grant of the same ID returns before touching the gender
        // lists, and before action runs.
        if (allClothes.Contains(clothInfo.ID))
        {
            return;
        }

        allClothes.Add(clothInfo.ID);

        AddClothByGender(clothInfo);
        if (action != null) action();
    }

    public void SaveBagData()
    {
        // Updates only the string held in CSData; playerData.Save persists it.
        string data = JsonUtility.ToJson(new SerializationEx<string, int>(items));
        playerData.bagData = data;
    }

    /// <summary>
    /// Bag counts, keyed by item ID string.
    /// </summary>
    public DictionaryEx<string, int> items = new DictionaryEx<string, int>();
    public void LoadBagData()
    {
        // Cleared first so that an empty saved string yields an empty bag. Otherwise the field is
        // replaced by a new dictionary built from the JSON.
        items.Clear();
        if (String.IsNullOrEmpty(playerData.bagData)) return;
        items = JsonUtility.FromJson<SerializationEx<string, int>>(playerData.bagData).ToDictionary();
    }

    /// <summary>
    /// IDs of owned clothes. Deleted ones stay here until GiveAward removes them, so a save before
    /// the refund still stores them.
    /// </summary>
    public List<int> allClothes = new List<int>();
    public void SaveAllClothesData()
    {
        string data = JsonUtility.ToJson(new Serialization<int>(allClothes));
        playerData.allClothes = data;
    }

    public void LoadAllClothesData()
    {
        // An empty save returns here, which skips both the deletedCloth reset and the gender
        // indexing. Each owned ID found in the delete table goes to deletedCloth rather than to
        // the gender lists. The rest are grouped by AddClothByGender, which appends to maleClothes
        // and femaleClothes without clearing them.
        allClothes.Clear();
        if (String.IsNullOrEmpty(playerData.allClothes)) return;

        allClothes = JsonUtility.FromJson<Serialization<int>>(playerData.allClothes).ToList();

        // deletedCloth is reset here, and LoadDoingClothes adds to it afterwards, so LoadData must
        // call this method first or the crafting entries would be wiped.
        deletedCloth.Clear();
        foreach (var clothId in allClothes)
        {
            if (TemplateManager.GetTemplateData<ClothDeleteInfo1Data> ().HasTemplate (clothId)) {
				deletedCloth.Add(clothId);
			}
            else
            {
                ClothInfo cinfo = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothId);
                AddClothByGender(cinfo);
            }
        }
    }

    /// <summary>
    /// Cloth IDs from the delete table found among owned or crafting clothes at load; GiveAward
    /// empties it.
    /// </summary>
    public List<int> deletedCloth = new List<int>() ;

    /// <summary>
    /// Shows the notice only when something was deleted. The refund runs from the dialog's
    /// callback, with delAction passed through to GiveAward.
    /// </summary>
    public void CheckDelete(System.Action delAction)
    {
        if (deletedCloth != null && deletedCloth.Count > 0)
        {
            DialogPanel.ShowDialog("NoticeDialog","提示","因为版本更新，部分衣服已经删除。删除的衣服将会以金币和钻石的形式返还给您。",() =>
            {
                GiveAward(delAction);
            },true);
        }
    }

    /// <summary>
    /// Sums the Coin and Diamonds of each deleted cloth from the delete table. Example: rows of 100
    /// coins/5 diamonds and 50 coins/0 diamonds give coin 150 and diamonds 5. AwardPanel receives
    /// one "key:amount" argument per nonzero total, and no panel opens when both totals are 0. In
    /// every case delAction still runs, deletedCloth is cleared and MainPanel refreshes.
    /// </summary>
    public void GiveAward(System.Action delAction)
    {
        if(deletedCloth != null && deletedCloth.Count > 0)
        {
            int coin = 0;
            int diaimons = 0;
            foreach (var clothId in deletedCloth)
            {
                // Dropping the ID from allClothes stops a later SaveAllClothesData from storing it
                // as owned.
                allClothes.Remove(clothId);
                var info = TemplateManager.GetTemplateData<ClothDeleteInfo1Data>().GetTemplate(clothId);
                coin += info.Coin;
                diaimons += info.Diamonds;
            }
            if (coin != 0 && diaimons != 0)
            {
                UIManager.CreatePanel<AwardPanel>(true, "coin:" + coin, "100:"+ diaimons);
            } else if (coin != 0 && diaimons == 0)
            {
                UIManager.CreatePanel<AwardPanel>(true, "coin:" + coin);
            } else if (coin == 0 && diaimons != 0)
            {
                UIManager.CreatePanel<AwardPanel>(true, "100:" + diaimons);
            }
            if (delAction != null)
            {
                delAction.Invoke();
            }
            deletedCloth.Clear();

            // If MainPanel is open, its clothes view is refreshed after ownership changed.
            MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
            if(mainPanel != null)
            {
                mainPanel.CheckClothByGender();
            }
        }
    }

    /// <summary>
    /// Owned, non-deleted cloth IDs grouped by ClothType, one map per gender, filled by
    /// AddClothByGender.
    /// </summary>
    public DictionaryEx<ClothType, List<int>> maleClothes = new DictionaryEx<ClothType, List<int>>();
    public DictionaryEx<ClothType, List<int>> femaleClothes = new DictionaryEx<ClothType, List<int>>();

    /// <summary>
    /// Any Gender value other than MALE goes into femaleClothes. The list for a type is created on
    /// its first use. Duplicates are not checked here; GetCloth guards against them through
    /// allClothes.
    /// </summary>
    public void AddClothByGender(ClothInfo info)
    {
        if (info.Gender == (int)Gender.MALE)
        {
            if (!maleClothes.ContainsKey((ClothType)info.Type))
            {
                maleClothes[(ClothType)info.Type] = new List<int>();
            }
            maleClothes[(ClothType)info.Type].Add(info.ID);
        }
        else
        {
            if (!femaleClothes.ContainsKey((ClothType)info.Type))
                femaleClothes[(ClothType)info.Type] = new List<int>();
            femaleClothes[(ClothType)info.Type].Add(info.ID);
        }
    }

    /// <summary>
    /// Each Pet's wearing map is serialized into its own CSData string.
    /// </summary>
    public void SaveWearingClothesData()
    {
        string data = JsonUtility.ToJson(new Serialization<int, int>(male.wearing));
        playerData.wearingClothesMan = data;

        string data1 = JsonUtility.ToJson(new Serialization<int, int>(female.wearing));
        playerData.wearingClothesFemale = data1;
    }

    /// <summary>
    /// Crafts in progress: cloth ID mapped to the start time in DateTime ticks, where one tick is
    /// 100 ns.
    /// </summary>
    public Dictionary<int,long> doingClothes = new Dictionary<int, long>();
    public void SaveDoingClothes()
    {
        string data = JsonUtility.ToJson(new Serialization<int, long>(doingClothes));
        playerData.doingClothes = data;
    }

    /// <summary>
    /// Loaded crafts whose IDs are in the delete table are added to deletedCloth first. They are
    /// removed in a second loop because changing a Dictionary while enumerating it throws. The
    /// ContainsKey test skips deleted IDs that were owned rather than crafting.
    /// </summary>
    public void LoadDoingClothes()
    {
        if (String.IsNullOrEmpty(playerData.doingClothes)) doingClothes = new DictionaryEx<int, long>();
        else
            doingClothes = JsonUtility.FromJson<Serialization<int,long>>(playerData.doingClothes).ToDictionary();
        
        foreach (var doingCloth in doingClothes) {
            if(TemplateManager.GetTemplateData<ClothDeleteInfo1Data>().HasTemplate(doingCloth.Key))
            {
                deletedCloth.Add(doingCloth.Key);
            }

        }
        foreach (var clothId in deletedCloth) {
            if(doingClothes.ContainsKey(clothId))
                doingClothes.Remove(clothId);
            }

    }

    /// <summary>
    /// Each Pet gets its wearing map, or an empty one when nothing was saved, before AfterInit runs
    /// on it.
    /// </summary>
    public void LoadWearingClothesData()
    {
        if (String.IsNullOrEmpty(playerData.wearingClothesMan)) male.wearing = new Dictionary<int, int>();
        else
            male.wearing = JsonUtility.FromJson<Serialization<int, int>>(playerData.wearingClothesMan).ToDictionary();
        male.AfterInit();
        if (String.IsNullOrEmpty(playerData.wearingClothesFemale)) female.wearing = new Dictionary<int, int>();
        else
            female.wearing = JsonUtility.FromJson<Serialization<int,int>>(playerData.wearingClothesFemale).ToDictionary();
        female.AfterInit();
    }

    public int GameTimes = 1;

    /// <summary>
    /// Five unlock flags; SaveData packs them into playerData.unlockBox and LoadData unpacks them.
    /// </summary>
    public bool[] boxState = new bool[5];

    #region 计时
    /// <summary>
    /// Receives the cloth ID and the whole seconds remaining, on every timer tick while MainPanel
    /// exists.
    /// </summary>
    public Action<int,long> _timeCallBack;
    void AddDoingCloth(int clothId)
    {
        doingClothes.Add(clothId, DateTime.Now.Ticks);
    }

    /// <summary>
    /// Runs every 0.1 s from the timer set up in InitTimmer.
    /// </summary>
    void CheckDoingClothOver(object[] args)
    {
        if (doingClothes == null)
            return;
        var completeList = new List<int>();
        MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
        foreach (var info in doingClothes)
        {
            ClothInfo clothInfo = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(info.Key);
            LevelInfo levelInfo = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(clothInfo.Level);
            // ClothCostTime is in seconds and there are 10,000,000 ticks per second. Example: with
            // a cost of 60 s and a start 45 s ago, 600,000,000 − 450,000,000 = 150,000,000 ticks
            // remain, reported as 15.
            long remainingTicks = levelInfo.ClothCostTime*10000000 - (DateTime.Now.Ticks - info.Value);
            if (remainingTicks <= 0)
            {
                completeList.Add(info.Key);
            }

            if (clothInfo != null)
            {
                // With MainPanel open and a callback set, completion is only reported as a count
                // of 0 or less; GetCloth runs only in the other branch. Finished entries are
                // removed either way.
                if (mainPanel != null && _timeCallBack != null) {
                    _timeCallBack(info.Key, remainingTicks/10000000);
                } else {
                    if (remainingTicks <= 0) {
                        GetCloth(clothInfo, null);
                    }
                }
            }
        }
        // Finished crafts are removed after the loop because the dictionary cannot change while it
        // is enumerated.
        foreach (var complete in completeList)
        {
            doingClothes.Remove(complete);
        }
        completeList.Clear();

        if (mainPanel != null) {
            mainPanel.CheckClothByGender();
        }
    }

    /// <summary>
    /// Uses the same formula for one cloth, and integer division truncates toward zero, so 15.9 s
    /// reads as 15. An ID that is not crafting keeps a start of 0, which gives a large negative
    /// result.
    /// </summary>
    public long GetTime(int clothID)
    {
        ClothInfo clothInfo = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothID);
        LevelInfo levelInfo = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(clothInfo.Level);

        long time = 0;
        doingClothes.TryGetValue(clothID, out time);
        long remainingTicks = levelInfo.ClothCostTime * 10000000 - (DateTime.Now.Ticks - time);
        return remainingTicks / 10000000;
    }
    #endregion

    /// <summary>
    /// Walks the femaleCloth groups in dictionary order and returns the first cloth that meets
    /// every condition, or null. The cloth must be neither crafting nor owned, have a non-empty
    /// NeedItems and a Level no higher than MaxLevel, and all of its materials and its Price must
    /// be covered. Material entries without exactly one colon are left out of the test.
    /// </summary>
    public ClothInfo GetCanDoCloth()
    {
        Dictionary<int, List<ClothInfo>> clothes = TemplateManager.GetTemplateData<ClothInfoData>().femaleCloth;
        foreach (var clothlist in clothes)
        {
            bool enough = false;
            foreach (var cloth in clothlist.Value)
            {
                // Reads the static instance rather than this object.
                if (instance.doingClothes.ContainsKey(cloth.ID))
                {
                    continue;
                }
                else if (instance.allClothes.Contains(cloth.ID))
                    continue;
                else if (!string.IsNullOrEmpty(cloth.NeedItems))
                {
                    if (cloth.Level > instance.MaxLevel) {
                        continue;
                    }
                    string[] needs = cloth.NeedItems.Split(';');
                    bool itemEnough = true;
                    for (int i = 0; i < needs.Length; i++)
                    {
                        string[] need = needs[i].Split(':');
                        int num = 0;
                        instance.items.TryGetValue(need[0], out num);
                        if (need.Length == 2)
                        {
                            itemEnough = itemEnough && num >= need[1].IntParse();
                        }
                    }

                    itemEnough = itemEnough && instance.GetCoinInt() >= cloth.Price;
                    
                    if (itemEnough)
                    {
                        return cloth;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks only at group key 1 of femaleCloth; the indexer throws if that key is missing. It
    /// takes the first eligible cloth that lacks materials and whose NeedItems text does not
    /// contain "100", and maps each missing item ID to its shortfall. Example: needing 102:5 while
    /// holding 3 gives {102:2}. In every other case the map comes back empty.
    /// </summary>
    public Dictionary<int, int> GetNecessaryMa()
    {
        Dictionary<int, List<ClothInfo>> clothes = TemplateManager.GetTemplateData<ClothInfoData>().femaleCloth;

        Dictionary<int, int> re = new Dictionary<int, int>();

        foreach (var cloth in clothes[1])
        {
            if (instance.doingClothes.ContainsKey(cloth.ID))
            {
                continue;
            }
            else if (instance.allClothes.Contains(cloth.ID))
                continue;
            else if (!string.IsNullOrEmpty(cloth.NeedItems))
            {
                if (cloth.Level > instance.MaxLevel) {
                    continue;
                }
                string[] needs = cloth.NeedItems.Split(';');
                bool itemEnough = true;
                for (int i = 0; i < needs.Length; i++)
                {
                    string[] need = needs[i].Split(':');
                    int num = 0;
                    instance.items.TryGetValue(need[0], out num);
                    if (need.Length == 2) {

                        itemEnough = itemEnough && num >= need[1].IntParse();
                    }
                }

                // Both the item ID and the count are parsed as ints for the result.
                if (!itemEnough)
                {
                    if (!cloth.NeedItems.Contains("100"))
                    {
                        string[] all = cloth.NeedItems.Split(';');
                        for (int i = 0; i < needs.Length; i++)
                        {
                            string[] need = all[i].Split(':');
                            int num = 0;
                            instance.items.TryGetValue(need[0], out num);
                            if (need.Length == 2 && num < need[1].IntParse())
                            {
                                re.Add(need[0].IntParse(), need[1].IntParse() - num);
                            }
                        }

                        return re;
                    }
                }
            }
        }

        return re;
    }

    /// <summary>
    /// Per-kind call counters. Each Check method calls LORVOTEC.Instance.ShowInsert on every third
    /// call (3rd, 6th, …). The counters are not saved, so they start at 0 each launch.
    /// </summary>
    int backmainAD = 0;
    int markmainAD = 0;
    int entergameAD = 0;

    public void CheckBackMainAD()
    {
        backmainAD++;
        if (backmainAD % 3 == 0)
        {
            LORVOTEC.Instance.ShowInsert();
        }
    }

    public void CheckMarkmainAD()
    {
        markmainAD++;
        if (markmainAD % 3 == 0)
        {
            LORVOTEC.Instance.ShowInsert();
        }
    }

    public void CheckEntergameAD()
    {
        entergameAD++;
        if (entergameAD % 3 == 0)
        {
            LORVOTEC.Instance.ShowInsert();
        }
    }

    public static Player instance;
    /// <summary>
    /// Must run before Player.instance is used. LoadData runs first so the timer never sees
    /// unloaded crafts. activePet starts as female to match the initial lastSelected, so
    /// SelectActivePet(FEMALE) returns early.
    /// </summary>
    public static void Init()
    {
        instance = new Player();
        instance.LoadData();

        instance.activePet = instance.female;
        instance.InitTimmer();
       
    }

    void InitTimmer()
    {
        // Repeats under the key "CheckDoingCloth" every 0.1 seconds.
        TimerManager.AddTimerRepeat("CheckDoingCloth", 0.1f, CheckDoingClothOver);
    }
    
    public long GameFirstTime;//初次玩游戏的时间

    #region 游戏数据
    public Action<int> levelCallBack;
    public Action<int> expCallBack;
    public Action<int> coinCallBack;
    public Action<int> highscoreCallBack;
    int soundOpen;
    public Action<int> soundCallBack;
    /// <summary>
    /// SoundControl treats 1 as muted. Setting the property notifies soundCallBack and stores the
    /// value in CSData. LoadData assigns the field directly, so no callback fires during load.
    /// </summary>
    public int SoundOpen
    {
        get {
            return soundOpen;
        }
        set {
            soundOpen = value;
            soundCallBack(soundOpen);
            playerData.soundOpen = soundOpen;
        }
    }

    public bool levelUp;
    bool noAD = false;
    /// <summary>
    /// Unlike MaxLevel and NoAD, it is copied to CSData only in SaveData.
    /// </summary>
    public int NewCommerGift {
        get {
            return newCommerGift;
        }
        set {
            newCommerGift = value;
        }
    }
    int newCommerGift = 0;
    /// <summary>
    /// The setter writes through to CSData immediately.
    /// </summary>
    public int MaxLevel
    {
        get {
            return maxLevel;
        }
        set {
            maxLevel = value;
            playerData.maxLevel = maxLevel;
        }
    }

    public bool NoAD
    {
        get {
            return noAD;
        }
        set {
            noAD = value;
            playerData.noAD = noAD;

        }
    }

    int maxLevel = 0;
    int exp = 0;
    /// <summary>
    /// Level 5 is the cap, where exp is pinned to 1 and the return skips writing playerData.exp.
    /// Below the cap, reaching the current level's MaxExp logs a "level_N" event, raises MaxLevel
    /// by one and sets levelUp, and the excess carries over. Example: MaxExp 100 at level 2 with a
    /// value of 130 gives level 3 and exp 30. An assignment gains at most one level.
    /// </summary>
    public int Exp
    {
        get{
            return exp;
        }
        set{
            if (maxLevel == 5) {
                exp = 1;
                return;
            }
            LevelInfo currLevelInfo = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(maxLevel);
            if (value >= currLevelInfo.MaxExp)
            {
                LORVOTEC.Instance.AnalyzeEvent("level_"+MaxLevel, null);
                MaxLevel += 1;
                levelUp = true;
                if (maxLevel == 5) {
                    exp = 1;
                } else {
                    exp = value - currLevelInfo.MaxExp;
                }
            }
            else
            {
                exp = value;
            }
            playerData.exp = exp;
        }
    }

    #endregion

    /// <summary>
    /// Backing record for every persisted value; null until LoadData runs.
    /// </summary>
    CSData playerData;

    #region 存储相关
    /// <summary>
    /// A missing save creates a new CSData and sets the PlayerPrefs key CSFirst to 1. A stored
    /// maxLevel of 0 is read as 1. The loads run in a fixed order: bag, owned clothes (which resets
    /// deletedCloth), wearing, crafting (which adds to deletedCloth), then guide.
    /// </summary>
    public void LoadData()
    {
        
        object obj = SaveLoad.LoadData(typeof(CSData));

        if (obj != null)
        {
            playerData = (CSData)obj;
        }else
        {
            playerData = new CSData();
            PlayerPrefs.SetInt("CSFirst", 1);
        }
        NoAD = playerData.noAD;
        NewCommerGift = playerData.newCommerGift;
        
        GameFirstTime = playerData.gameFirstTime;
        if(GameFirstTime == 0)
            GameFirstTime = DateTime.Now.Ticks;
        
        SignDay = playerData.signDay;
        lastSignTime = playerData.lastSignTime;
        soundOpen = playerData.soundOpen;
        maxLevel = playerData.maxLevel == 0 ? 1 : playerData.maxLevel;
        exp = playerData.exp;

        // An empty string defaults to five zeros, and each "1" entry sets its flag. The string may
        // hold at most five entries, the length of boxState.
        if(string.IsNullOrEmpty(playerData.unlockBox))
            playerData.unlockBox = "0;0;0;0;0";
        string[] states = playerData.unlockBox.Split(';');
        for(int i = 0; i< states.Length; ++i){
            boxState[i] = states[i].Equals("1");
        }

        LoadBagData();

        LoadAllClothesData();

        LoadWearingClothesData();

        LoadDoingClothes();

        LoadGuide();
    }

    /// <summary>
    /// Packs boxState, for example [true, false, false, false, false], into "1;0;0;0;0". It then
    /// copies the remaining fields, refreshes every JSON string and persists everything with
    /// playerData.Save.
    /// </summary>
    public void SaveData()
    {
        string unlockBox = string.Empty;
        for(int i=0; i< boxState.Length; ++i){
            if(i== 0)
                unlockBox += boxState[i] ? "1" : "0";
            else            
                unlockBox += boxState[i] ? ";1" : ";0";
        }
        playerData.gameFirstTime = GameFirstTime;
        playerData.unlockBox = unlockBox;
        playerData.newCommerGift = NewCommerGift;

        SaveBagData();
        SaveAllClothesData();
        SaveWearingClothesData();

        SaveDoingClothes();

        SaveGuide();
        playerData.Save();
    }

    /// <summary>
    /// Returns true only when hasPurchase is 1 and the stored receive day differs from today.
    /// CheckTodayHasReceive tests equality under the same purchase condition.
    /// </summary>
    public bool CheckReceiveEnable()
    {
        // 0:不知道  1:已经购买
        if(playerData.hasPurchase == 1)
        {
            string day = GetDate();
            if (day != playerData.lastReceiveDay)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckTodayHasReceive()
    {
        if(playerData.hasPurchase == 1)
        {
            string day = GetDate();
            if (day == playerData.lastReceiveDay)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the short date pattern of the current culture, so stored days match only under the same
    /// culture settings.
    /// </summary>
    public string GetDate()
    {
        return DateTime.Today.ToString("d");
    }

    public void SaveLastReceiveDay()
    {
        playerData.lastReceiveDay = GetDate();
        playerData.Save();
    }

    /// <summary>
    /// Changes only the in-memory CSData and notifies coinCallBack with the new total.
    /// </summary>
    public void AddCoin(int num)
    {
        playerData.coin += num;
        if(coinCallBack !=null)
        {
            coinCallBack.Invoke(playerData.coin);
        }
    }

    /// <summary>
    /// Does not check the balance, so the total can drop below zero.
    /// </summary>
    public void CostCoin(int num)
    {
        playerData.coin -= num;
        if(coinCallBack !=null)
        {
            coinCallBack.Invoke(playerData.coin);
        }
    }

    public int GetCoinInt()
    {
        return playerData.coin;
    }

    /// <summary>
    /// Returns nothing; it re-sends the current total to coinCallBack, which must be set.
    /// </summary>
    public void GetCoin()
    {
        coinCallBack(playerData.coin);
    }

    public int GetHasPurchase()
    {
        return playerData.hasPurchase;
    }

    /// <summary>
    /// Saves to disk immediately, as the receive-day methods below also do.
    /// </summary>
    public void SetHasPurchase(int flag)
    {
        playerData.hasPurchase = flag;
        playerData.Save();
    }

    public int GetReceiveDays()
    {
        return playerData.receiveDays;
    }

    public void AddReceiveDays()
    {
        playerData.receiveDays += 1;
        playerData.Save();
    }

    public void ResetReceiveDays()
    {
        playerData.receiveDays = 0;
        playerData.Save();
    }

    #endregion

    #region 签到相关
    /// <summary>
    /// Count of sign-ins, restored from CSData in LoadData.
    /// </summary>
    public int SignDay = 0;
    long lastSignTime = 0;

    /// <summary>
    /// Dates are compared by local calendar day, using the stored ticks.
    /// </summary>
    public bool CheckTodaySignInState()
    {
        // 没有签到过返回false,签到过且是今天就返回true
        // 特例：签到过荏签满了

        if (lastSignTime == 0)
        {
            return false;
        }
        else
        {
            if( SignDay >= 7 )
            {
                return false;
            }
            DateTime lastTime = new DateTime(lastSignTime);
            if (DateTime.Now.Date == lastTime.Date)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Returns true on the local calendar day of GameFirstTime, or while GameFirstTime is 0.
    /// </summary>
    public bool CheckFirstDay()
    {
        if(GameFirstTime == 0)
        {
            return true;
        }
        DateTime creatTime = new DateTime(GameFirstTime);
        if (DateTime.Now.Date == creatTime.Date)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Increments before calling callBack, so the callback receives the new count (2 becomes 3). It
    /// does not check whether today is already signed. The values reach disk only on a later
    /// playerData.Save.
    /// </summary>
    public void SignIn(System.Action<int> callBack)
    {
        SignDay += 1;

        callBack(SignDay);

        lastSignTime = DateTime.Now.Ticks;
        playerData.lastSignTime = lastSignTime;
        playerData.signDay = SignDay;
    }
    #endregion

    #region 奖励纪念品
    /// <summary>
    /// Always returns the same three entries: 101×2, 102×3 and 103×1.
    /// </summary>
    public Dictionary<string, int> RandomStuff()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        
        result.Add("101",2);
        result.Add("102", 3);
        result.Add("103", 1);
        return result;
    }

    #endregion

    #region 衣服相关

    public Action<Gender> onSelectedCallBack;
    public Pet activePet;//当前正在编辑的角色
    public Pet male = new Pet(Gender.MALE);
    public Pet female = new Pet(Gender.FEMALE);

    Gender lastSelected = Gender.FEMALE;
    /// <summary>
    /// Selecting the same gender again returns without firing onSelectedCallBack. UNKNOW clears
    /// activePet, which turns ChangeCloth into a no-op.
    /// </summary>
    public void SelectActivePet(Gender gender)
    {
        if(lastSelected == gender)
        {
            return;
        }
        lastSelected = gender;
        switch (gender)
        {
            case Gender.UNKNOW:
                activePet = null;
                break;
            case Gender.MALE:
                activePet = male;
                break;
            case Gender.FEMALE:
                activePet = female;
                break;
        }
        onSelectedCallBack(gender);
    }

    /// <summary>
    /// 穿衣的方法。
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="clothID">Cloth I.</param>
    public void ChangeCloth(ClothType type, int clothID)
    {
        if(activePet == null)
        {
            return;
        }
        
        activePet.ChangeCloth(type, clothID);
    }

    /// <summary>
    /// A label has the form "name_N:score". The part before ':' is split on '_' and its second
    /// piece parsed, so "tag_3:20" gives type 3 and score 20.
    /// </summary>
    public int GetLabel1Type(ClothInfo info) {
        string lable = info.Label1.Split(':')[0];

        return int.Parse(lable.Split('_')[1]);
    }

    public int GetLabel2Type(ClothInfo info) {
        string lable = info.Label2.Split(':')[0];

        return int.Parse(lable.Split('_')[1]);
    }

    public int GetLabel1Score(ClothInfo info) {
        return int.Parse(info.Label1.Split(':')[1]);
    }

    public int GetLabel2Score(ClothInfo info) {
        return int.Parse(info.Label2.Split(':')[1]);
    }

    /// <summary>
    /// Builds two "name: score" lines. LabeltoString returns null for types outside 1–6, and that
    /// null appears as empty in the concatenation.
    /// </summary>
    public List<string> GetLabelInfo(ClothInfo info){
        List<string> re = new List<string>();
        re.Add(LabeltoString(GetLabel1Type(info)) + ": "+GetLabel1Score(info));
        re.Add(LabeltoString(GetLabel2Type(info)) + ": "+ GetLabel2Score(info));
        return re;
    }
    
    public string LabeltoString(int type){
        string ret = null;
        switch (type){
            case 1:
                ret = "可爱";
                break;
            case 2:
                ret = "优雅";
                break;
            case 3:
                ret = "华丽";
                break;
            case 4:
                ret = "性感";
                break;
            case 5:
                ret = "迷人";
                break;
            case 6:
                ret = "清凉";
                break;
            default:
                break;
        }

        return ret;
    }

    

    public bool TakeOffClothes(string clothesID)
    {

        return true;
    }

    public string CheckUseClothes()
    {
        return string.Empty;
    }

    #endregion

    #region 引导相关

    public bool guiding = false;
    /// <summary>
    /// Guide IDs already started; SaveGuide persists them so each guide starts only once.
    /// </summary>
    public List<int> downIDs = new List<int>();
    int currentID = 0;
    /// <summary>
    /// A guide already in downIDs is ignored. Guide 3 grants two items and 500 coins before the
    /// step lookup. The ID is recorded only when steps exist, and index is reset to 1 before the
    /// first step shows.
    /// </summary>
    public void StartGuide(int guideID)
    {
        if (downIDs.Contains(guideID))
            return;
        currentID = guideID;
        Dictionary<int, GuideStep> steps = null;
        if (guideID == 3) {
            AddItem("102",8);
			AddItem("103",5);

            AddCoin(500);
        }
        if (TemplateManager.GetTemplateData<GuideData>().guideInfos.TryGetValue(guideID, out steps)) {
            index = 1;
            CheckGuide(steps);
            downIDs.Add(guideID);
            guiding = true;
        }
    }

    int index = 1;
    /// <summary>
    /// Steps are walked recursively. Each GuideStepContainer receives a completion callback that
    /// advances index and calls back in. Past the last step it hides GuidePanel and clears guiding;
    /// for guide 2 only, it also calls GamePanel.SetGuide. Keys must run from 1 to Count without
    /// gaps, or the indexer throws.
    /// </summary>
    void CheckGuide(Dictionary<int, GuideStep> steps) {
        if (index > steps.Count) {
            GuidePanel gp = UIManager.GetPanelScript<GuidePanel>();
            UIManager.HidePanel(gp);
            guiding = false;

            GamePanel gmp = UIManager.GetPanelScript<GamePanel>();
            if (gmp != null && currentID == 2)
                gmp.SetGuide();
            return;
        }
        new GuideStepContainer(steps[index],()=>{
            index++;
            CheckGuide(steps);
        });
    }

    /// <summary>
    /// Like the other Save methods, it only updates the string held in CSData.
    /// </summary>
    public void SaveGuide()
    {
        string datas = JsonUtility.ToJson(new Serialization<int>(downIDs));
        playerData.downIDs = datas;
    }

    public void LoadGuide()
    {
        if (String.IsNullOrEmpty(playerData.downIDs)) downIDs = new List<int>();
        else
            downIDs = JsonUtility.FromJson<Serialization<int>>(playerData.downIDs).ToList();
    }

    #endregion
}


/// <summary>
/// Path prefixes stored as static fields, so unlike ResourceDefine's constants they can be
/// reassigned at runtime.
/// </summary>
public class AssetDefine
{
    public static string AssetDataLoadPrefix = "Assets/";
    public static string AssetDataPath = "Assets/Resources/";
    public static string AssetDataPrefix = "AssetData/";
}
