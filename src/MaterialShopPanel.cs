/*
 * Runs a shop panel where the player buys crafting materials with in-game coins, and also offers
 * three paid packs. OnInit builds six coin rows from the item price table, each starting at 5
 * units, and wires their buttons. OnOpen takes a ClothInfo, works out which of its needed items
 * the player still lacks and what they cost in total, then fills the rows. The per-row arrays num,
 * price and coin are shared by ChangeCountCheck, which edits quantities, and ChooseMaterials,
 * which spends coins on one row. Purchase spends needCoinNum on every missing item at once, while
 * packs go through PayCall and return through PayCallBack, which grants rewards by buyIndex.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MaterialShopPanel : PanelLogic
{
    GameObject PurchaseBtn;
    public MaterialShopPanel() : base(UIType.MaterialShopPanel)
    {

    }

    GameObject Prompt;
    /// <summary>
    /// Six icon slots, stuff1 to stuff6, for the missing items; InitStuff fills them from slot 0
    /// upward and hides each slot's parent after the last item.
    /// </summary>
    GameObject[] stuff;
    /// <summary>
    /// Total-price label under the item list; OnOpen looks it up before calling InitStuff, which
    /// writes the total into it.
    /// </summary>
    Text downText;
    protected override void OnInit()
    {
        content = gameObject.FindChild<Transform>("Content");
        // Cleared here so Update leaves the lights alone until OnOpen has looked every one of them
        // up.
        lightInitFinished = false;
        InitCountButton();
        lights = new GameObject[6];
        coin = new int[6];
        num = new int[6];
        price = new int[6];
        stuff = new GameObject[6];


        // Item IDs are "10" plus the row number 1 to 6, so row 0 is item 101 and row 5 is item
        // 106. Each row starts at 5 units, so a price of 8 gives a coin cost of 5 * 8 = 40.
        for (int i = 0; i < 6; i++)
        {
            price[i] = int.Parse(TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate("10" + (i + 1).ToString()).Price);
            num[i] = 5;
            coin[i] = num[i] * price[i];
        }

        //setting
        #region
        ShopInfoData shopinfo = TemplateManager.GetTemplateData<ShopInfoData>();

        // Each of the coin0 to coin5 buttons buys its own row's current quantity at that row's
        // current coin cost.
        BindButton("coin0", () => { ChooseMaterials(0); });
        BindButton("coin1", () => { ChooseMaterials(1); });
        BindButton("coin2", () => { ChooseMaterials(2); });
        BindButton("coin3", () => { ChooseMaterials(3); });
        BindButton("coin4", () => { ChooseMaterials(4); });
        BindButton("coin5", () => { ChooseMaterials(5); });

        // The three pack buttons pass buyIndex 3, 4 and 5, with the charge value read from shop
        // templates 6, 7 and 8; the Chinese string is the pack label sent to the payment call.
        BindButton("Bcoin3", () => {
            PayCall(3, shopinfo.GetTemplate(6).Value, "超值礼包");
        });
        BindButton("Bcoin4", () => {
            PayCall(4, shopinfo.GetTemplate(7).Value, "特惠礼包");
        });
        BindButton("Bcoin5", () => {
            PayCall(5, shopinfo.GetTemplate(8).Value, "钻石礼包");
        });
        #endregion
        BindButton("CloseBtn", HideSelf);

        BindButton("PurchaseBtn", Purchase);
        PurchaseBtn = gameObject.FindChild("PurchaseBtn");

        // Random.Range with int bounds excludes the upper bound, so one of the first three
        // children of Content (index 0, 1 or 2) is shown.
        content.GetChild(UnityEngine.Random.Range(0, 3)).gameObject.SetActive(true);
    }

    /// <summary>
    /// Stores which pack was chosen before starting the payment, because PayCallBack receives only
    /// a success flag and reads buyIndex to decide the reward.
    /// </summary>
    void PayCall(int index, string num, string info)
    {
        buyIndex = index;
        Debug.Log("iappay");
        TJSingleton<LORVOTEC>.Instance.PayAndroid(num, info, "1", PayCallBack);
    }
    /// <summary>
    /// On success, any purchase also turns ads off before the reward is chosen by buyIndex. Awards
    /// are passed as "id:count" strings, with "coin" standing for coins, so pack 3 gives 3000 coins
    /// plus 10 each of items 101 to 106. On failure only a log line is written.
    /// </summary>
    void PayCallBack(bool result)
    {
        if (result == true)
        {
            Player.instance.NoAD = true;
            TJSingleton<LORVOTEC>.Instance.RemoveAd();
            // Cases 0 to 2 grant coins only, and cases 3 to 5 grant coins plus items; any other
            // index grants nothing, but ads have already been removed.
            switch (buyIndex)
            {
                case 0:
                    Umeng.GA.Buy("buy_coin1", 1, 6);
                    Umeng.GA.Bonus(5000, Umeng.GA.BonusSource.Source4);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:5000");
                    Debug.Log(0);
                    break;
                case 1:
                    Umeng.GA.Buy("buy_coin2", 1, 12);
                    Umeng.GA.Bonus(12000, Umeng.GA.BonusSource.Source4);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:12000");
                    Debug.Log(1);
                    break;
                case 2:
                    Umeng.GA.Buy("buy_coin3", 1, 18);
                    Umeng.GA.Bonus(20000, Umeng.GA.BonusSource.Source4);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:20000");
                    Debug.Log(2);
                    break;
                case 3:
                    Umeng.GA.Buy("buy_pack1", 1, 6);
                    Umeng.GA.Bonus(3000, Umeng.GA.BonusSource.Source4);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:3000", "101:10", "102:10", "103:10", "104:10", "105:10", "106:10");
                    Debug.Log(3);
                    break;
                case 4:
                    Umeng.GA.Buy("buy_pack2", 1, 12);
                    Umeng.GA.Bonus(7000, Umeng.GA.BonusSource.Source4);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:7000", "101:20", "102:20", "103:20", "104:20", "105:20", "106:20");
                    Debug.Log(4);
                    break;
                case 5:
                    Umeng.GA.Buy("buy_pack3", 1, 18);
                    Umeng.GA.Bonus(12000, Umeng.GA.BonusSource.Source4);
                    // The largest pack also includes 20 of item 100, which is not one of the six
                    // shop rows.
                    UIManager.CreatePanel<AwardPanel>(true, "coin:12000", "101:20", "102:20", "103:20", "104:20", "105:20", "106:20", "100:20");
                    Debug.Log(5);
                    break;
                default:
                    Debug.Log("default");
                    break;
            }
        }
        else
        {
            Debug.Log("pay failed");
        }
    }

    /// <summary>
    /// Rebuilds the missing-item list for one ClothInfo. NeedItems is read as "id:count" entries
    /// separated by ';', and the player's held count is subtracted from each. TryGetValue leaves
    /// have at 0 when the item is absent. Only positive shortfalls are kept, each placed in the
    /// next free slot, whose index is the current length of the ID list.
    /// </summary>
    private void InitStuff(ClothInfo data)
    {
        // Fresh lists on every open, so shortfalls from an earlier open are not carried over.
        ID = new List<string>();
        StuffNum = new List<int>();
        needCoinNum = 0;

        for (int i = 0; i < 6; i++)
        {
            string stuffName = "stuff" + (i + 1).ToString();
            stuff[i] = gameObject.FindChild(stuffName);
        }
        string all = data.NeedItems;
        string[] sinstuff = all.Split(';');
        for (int i = 0; i < sinstuff.Length; i++)
        {
            // Each entry must hold a colon followed by an integer; an entry without one, including
            // the single empty entry that an empty NeedItems splits into, makes this line throw.
            int num = int.Parse(sinstuff[i].Split(':')[1]);
            int have = 0;
            // This local ID shadows the field, so the field is reached through this.ID below.
            string ID = sinstuff[i].Split(':')[0];
            Player.instance.items.TryGetValue(ID, out have);
            // Example: needing 101:3 and 102:2 while holding one 101 and five 102 leaves a
            // shortfall of 2 for 101 only. Slot 0 shows 2, needCoinNum becomes twice the price of
            // 101, and 102 is skipped.
            if (num - have > 0)
            {
                // The slot index comes from this.ID.Count, so only six short items fit, one per
                // slot.
                stuff[this.ID.Count].GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Stuff/" + ID);
                stuff[this.ID.Count].transform.parent.FindChild<Text>("Text").text = (num - have).ToString();
                needCoinNum += int.Parse(TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(ID).Price) * (num - have);
                this.ID.Add(ID);
                StuffNum.Add(num - have);
            }
        }
        // Pads both lists to exactly six entries with an empty ID and 0 and hides the unused
        // slots, because Purchase reads indexes 0 to 5 unconditionally.
        for (int i = this.ID.Count; i < 6; i++)
        {
            stuff[i].transform.parent.gameObject.SetActive(false);
            this.ID.Add(string.Empty);
            StuffNum.Add(0);
        }
        downText.text = "合计价格: " + needCoinNum.ToString();
    }
    /// <summary>
    /// Binds the less and more buttons inside each coin row. The loop value is copied into index
    /// because lambdas that captured the for-loop variable itself would all see its final value, 6.
    /// </summary>
    void InitCountButton()
    {
        for (int i = 0; i < 6; i++)
        {
            int index = i;
            string name = "coin" + i.ToString();
            GameObject coinRow = gameObject.FindChild(name);
            BindButton(coinRow.FindChild<Button>("less"), () => { ChangeCount(index, "less"); }, UIBase.ButtonAniType.shake, true);
            BindButton(coinRow.FindChild<Button>("more"), () => { ChangeCount(index, "more"); }, UIBase.ButtonAniType.shake, true);
        }
    }
    /// <summary>
    /// Forwards only indexes 0 to 5 to ChangeCountCheck; any other index is ignored.
    /// </summary>
    void ChangeCount(int index, string btnName)
    {
        switch (index)
        {
            case 0:
                ChangeCountCheck(0, btnName);
                break;
            case 1:
                ChangeCountCheck(1, btnName);
                break;
            case 2:
                ChangeCountCheck(2, btnName);
                break;
            case 3:
                ChangeCountCheck(3, btnName);
                break;
            case 4:
                ChangeCountCheck(4, btnName);
                break;
            case 5:
                ChangeCountCheck(5, btnName);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Changes one row's quantity in steps of 5 and recomputes its cost. less only acts above 5, so
    /// the quantity never drops below 5; more only acts below 1000, so 995 becomes 1000 and then
    /// stops. Example: at price 8, pressing more on 5 gives 10 units for 80 coins. Both labels are
    /// rewritten even when a limit blocked the change.
    /// </summary>
    void ChangeCountCheck(int index, string btnName)
    {
        Text money = gameObject.FindChild("coin" + index.ToString()).FindChild<Text>("money");
        Text numText = gameObject.FindChild("coin" + index.ToString()).FindChild<Text>("Text");
        if (btnName == "less")
        {
            if (num[index] > 5)
            {
                num[index] -= 5;
                coin[index] = num[index] * price[index];
            }
        }
        else if (btnName == "more")
        {
            if (num[index] < 1000)
            {
                num[index] += 5;
                coin[index] = num[index] * price[index];
            }
        }
        money.text = coin[index].ToString();
        numText.text = num[index].ToString();
    }


    /// <summary>
    /// Six entries each: rotating light objects, row cost in coins, row quantity and unit price;
    /// coin[i] is recomputed as num[i] * price[i] whenever num[i] changes.
    /// </summary>
    GameObject[] lights;
    int[] coin;
    int[] num;
    int[] price;
    Transform content;

    /// <summary>
    /// Pack index set in PayCall and read in PayCallBack.
    /// </summary>
    int buyIndex;
    /// <summary>
    /// Total coin cost of every missing item, set by InitStuff and charged by Purchase.
    /// </summary>
    int needCoinNum;
    /// <summary>
    /// Parallel lists of six missing item IDs and counts; padded slots hold an empty ID and 0.
    /// </summary>
    List<string> ID;
    List<int> StuffNum;
    /// <summary>
    /// showParams[0] must be a ClothInfo: the cast throws for any other type, and the indexing
    /// throws when no parameter is passed. downText is looked up before InitStuff because InitStuff
    /// writes the total into it.
    /// </summary>
    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("entrance_shop3");
        downText = gameObject.FindChild("down").FindChild<Text>("Text");
        ClothInfo data = (ClothInfo)showParams[0];
        InitStuff(data);
        gameObject.FindChild<Text>("itemName").text = data.Name;
        // Rewrites every row's cost and quantity labels from the arrays, so quantities changed on
        // an earlier open are shown as they stand.
        for (int i = 0; i < 6; i++)
        {
            string name = "coin" + i.ToString();
            lights[i] = gameObject.FindChild(name).FindChild("light");
            gameObject.FindChild("coin" + i.ToString()).FindChild<Text>("money").text = coin[i].ToString();
            gameObject.FindChild("coin" + i.ToString()).FindChild<Text>("Text").text = num[i].ToString();
        }
        // Set last, after every light is found, so Update never rotates a missing entry.
        lightInitFinished = true;

    }

    bool lightInitFinished;
    /// <summary>
    /// While the lights are ready, turns each one by -10 degrees around Z per second; scaling by
    /// Time.deltaTime keeps the speed independent of frame rate.
    /// </summary>
    void Update()
    {
        if (lightInitFinished == true)
        {
            for (int i = 0; i < 6; i++)
            {
                lights[i].transform.Rotate(new Vector3(0, 0, -10) * Time.deltaTime);
            }
        }
    }
    protected override void OnClose(bool pushSelf)
    {
    }

    /// <summary>
    /// Buys one row's current quantity for coin[index]. If the player has fewer coins, a dialog
    /// offers to close this panel and open ShopPanel. Otherwise each case sends an analytics use
    /// event, spends the coins and shows an award of item 101 + index.
    /// </summary>
    void ChooseMaterials(int index)
    {
        if (Player.instance.GetCoinInt() < coin[index])
        {
            DialogPanel.ShowDialog("SelectDialog", "提示", "金币不够是否充值？", () =>
            {
                HideSelf();
                UIManager.CreatePanel<ShopPanel>();
            }, true);
        }
        else
        {
            Dictionary<string, string> dics = new Dictionary<string, string>();
            switch (index)
            {
                case 0:
                    Umeng.GA.Use("buy_stuff1", num[index], 40);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "101:" + num[index].ToString());
                    break;
                case 1:
                    Umeng.GA.Use("buy_stuff2", num[index], 40);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "102:" + num[index].ToString());
                    break;
                case 2:
                    Umeng.GA.Use("buy_stuff3", num[index], 60);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "103:" + num[index].ToString());
                    break;
                case 3:
                    Umeng.GA.Use("buy_stuff4", num[index], 60);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "104:" + num[index].ToString());
                    break;
                case 4:
                    Umeng.GA.Use("buy_stuff5", num[index], 80);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "105:" + num[index].ToString());
                    break;
                case 5:
                    Umeng.GA.Use("buy_stuff6", num[index], 80);
                    Player.instance.CostCoin(coin[index]);
                    UIManager.CreatePanel<AwardPanel>(true, "106:" + num[index].ToString());
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Buys all missing items at once for needCoinNum. Each award string is "ID:count", so padded
    /// slots produce ":0". Without enough coins, the same recharge dialog as in ChooseMaterials is
    /// shown.
    /// </summary>
    void Purchase()
    {
        if (Player.instance.GetCoinInt() >= needCoinNum)
        {
            TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("buy_all");
            Player.instance.CostCoin(needCoinNum);
            UIManager.CreatePanel<AwardPanel>(true, ID[0] + ":" + StuffNum[0], ID[1] + ":" + StuffNum[1], ID[2] + ":" + StuffNum[2], ID[3] + ":" + StuffNum[3], ID[4] + ":" + StuffNum[4], ID[5] + ":" + StuffNum[5]);
        }
        else
        {
            DialogPanel.ShowDialog("SelectDialog", "提示", "金币不够是否充值？", () =>
            {
                HideSelf();
                UIManager.CreatePanel<ShopPanel>();
            }, true);
        }
    }
}
