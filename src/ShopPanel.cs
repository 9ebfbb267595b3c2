/*
 * Shop panel that sells six coin or item packs plus a 30-day monthly card that pays out a daily
 * coin reward. Each buy button calls PayCall with a slot index, the Value of a ShopInfoData
 * template and a description. PayCall stores the index in buyIndex and starts an Android payment;
 * PayCallBack later uses buyIndex to choose analytics and rewards. SetPurchaseState switches the
 * card widgets between the purchase view and the claim view, and Receive pays the daily claim.
 * Update spins six light objects every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : PanelLogic
{
    GameObject ReceiveBtn;
    GameObject HasReceiveBtn;
    GameObject PurchaseBtn;

    GameObject before;
    GameObject after;
    GameObject receiveDays;

    /// <summary>
    /// Six rotating light objects, filled in OnOpen and read every frame by Update.
    /// </summary>
    GameObject[] lights;

    /// <summary>
    /// Slot of the payment in progress; PayCallBack reads it, so a second PayCall made before the
    /// callback replaces it.
    /// </summary>
    int buyIndex;

    public ShopPanel() : base("ShopPanel")
    { }

    #region Override

    protected override void OnInit()
    {
        lights = new GameObject[6];

        // The lambdas capture shopInfoData and read template Values only when clicked; templates 3
        // to 8 price slots 0 to 5, and template 9 prices the monthly card at slot 6.
        ShopInfoData shopInfoData = TemplateManager.GetTemplateData<ShopInfoData>();
        BindButton("coin0", () =>
        {
            PayCall(0, shopInfoData.GetTemplate(3).Value, "5000金币");
        });
        BindButton("coin1", () =>
        {
            PayCall(1, shopInfoData.GetTemplate(4).Value, "12000金币");
        });
        BindButton("coin2", () =>
        {
            PayCall(2, shopInfoData.GetTemplate(5).Value, "20000金币");
        });
        BindButton("coin3", () =>
        {
            PayCall(3, shopInfoData.GetTemplate(6).Value, "超值礼包");
        });
        BindButton("coin4", () =>
        {
            PayCall(4, shopInfoData.GetTemplate(7).Value, "特惠礼包");
        });
        BindButton("coin5", () =>
        {
            PayCall(5, shopInfoData.GetTemplate(8).Value, "钻石礼包");
        });
        
        BindButton("CloseBtn", HideSelf);
        BindButton("ReceiveBtn", Receive);
        BindButton("PurchaseBtn", () =>
        {
            PayCall(6, shopInfoData.GetTemplate(9).Value, "月卡");
        });

        // These cached children are used only by SetPurchaseState and Receive.
        ReceiveBtn = gameObject.FindChild("ReceiveBtn");
        HasReceiveBtn = gameObject.FindChild("HasReceiveBtn");
        PurchaseBtn = gameObject.FindChild("PurchaseBtn");

        before = gameObject.FindChild("before");
        after = gameObject.FindChild("after");
        receiveDays = gameObject.FindChild("receiveDays");
    }

    protected override void OnOpen(object[] showParams)
    {
        // Open sets isShowing before it calls OnOpen, so this nested base.Open takes the OnRefresh
        // branch and calls OnPanelOpenFunc.
        base.Open(showParams);

        LORVOTEC.Instance.AnalyzeEvent("entrance_shop2");
        SetPurchaseState();

        Player.instance.CheckReceiveEnable();

        // Coin slots 0 to 2 keep their light under "coinN", and pack slots 3 to 5 keep it under
        // "coinNbg".
        for (int i = 0; i < 3; i++) 
        {
            string str = "coin" + i;
            lights[i] = gameObject.FindChild(str).FindChild("light");
        }

        for (int i = 3; i < 6; i++)
        {
            string str = "coin" + i + "bg";
            lights[i] = gameObject.FindChild(str).FindChild("light");
        }
    }

    /// <summary>
    /// Spins each light at 10 degrees per second clockwise about z, independent of frame rate;
    /// lights stay null until OnOpen has run.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < 6; i++)
        {
            lights[i].transform.Rotate(new Vector3(0, 0, -10) * Time.deltaTime);
        }
    }

    protected override void OnClose(bool pushSelf)
    {
    }

    #endregion

    /// <summary>
    /// A GetHasPurchase value of 0 means no active card, so only the purchase view shows. Otherwise
    /// the view shows progress such as "12 / 30" and whichever of the claim or already-claimed
    /// buttons matches today's state.
    /// </summary>
    void SetPurchaseState()
    {
        if (Player.instance.GetHasPurchase() == 0)
        {
            ReceiveBtn.SetActive(false);
            HasReceiveBtn.SetActive(false);
            PurchaseBtn.SetActive(true);
            before.SetActive(true);
            after.SetActive(false);
            receiveDays.SetActive(false);
        }
        else
        {
            before.SetActive(false);
            after.SetActive(true);
            PurchaseBtn.SetActive(false);
            receiveDays.SetActive(true);
            receiveDays.GetComponent<Text>().text = Player.instance.GetReceiveDays() + " / 30";

            if (Player.instance.CheckTodayHasReceive())
            {
                ReceiveBtn.SetActive(false);
                HasReceiveBtn.SetActive(true);
            }
            else
            {
                ReceiveBtn.SetActive(true);
                HasReceiveBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any successful payment sets NoAD and removes ads before the per-slot reward. Each case
    /// reports the purchase and coin bonus to Umeng and opens an AwardPanel with "coin:N" and
    /// "id:count" entries. Only slot 6 also records the card and refreshes the card view. A failed
    /// payment only logs.
    /// </summary>
    void PayCallBack(bool result)
    {
        if (result)
        {
            Player.instance.NoAD = true;
            LORVOTEC.Instance.RemoveAd();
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
                    UIManager.CreatePanel<AwardPanel>(true, "coin:12000", "101:20", "102:20", "103:20", "104:20", "105:20", "106:20", "100:20");
                    Debug.Log(5);
                    break;
                case 6:
                    Umeng.GA.Bonus(10000, Umeng.GA.BonusSource.Source4);
                    Umeng.GA.Buy("buy_mouth", 1, 12);
                    Player.instance.SetHasPurchase(1);
                    UIManager.CreatePanel<AwardPanel>(true, "coin:10000");
                    Debug.Log(6);
                    SetPurchaseState();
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
    /// Only runs when CheckReceiveEnable allows a claim today. For example, a claim at day 29
    /// brings the count to 30, which clears the card and resets the days, so SetPurchaseState shows
    /// the purchase view again.
    /// </summary>
    void Receive()
    {
        if (Player.instance.CheckReceiveEnable())
        {
            Player.instance.AddReceiveDays();
            Player.instance.SaveLastReceiveDay();
            receiveDays.GetComponent<Text>().text = Player.instance.GetReceiveDays() + " / 30";

            Umeng.GA.Bonus(366, Umeng.GA.BonusSource.Source4);
            UIManager.CreatePanel<AwardPanel>(true, "coin:366");


            if (Player.instance.GetReceiveDays() >= 30)
            {
                Player.instance.SetHasPurchase(0);
                Player.instance.ResetReceiveDays();
            }
            SetPurchaseState();
        }
    }

    /// <summary>
    /// Sets the card flag directly, without the payment path, then refreshes the view.
    /// </summary>
    void Purchase()
    {
        Player.instance.SetHasPurchase(1);
        SetPurchaseState();
    }

    /// <summary>
    /// The "1" argument and PayCallBack go to PayAndroid with the template value and description.
    /// </summary>
    void PayCall(int index,string num,string info)
    {
        buyIndex = index;
        Debug.Log("iappay");
        LORVOTEC.Instance.PayAndroid(num, info, "1", PayCallBack);
    }
}
