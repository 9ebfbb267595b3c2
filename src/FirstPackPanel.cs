/*
 * Offers a one-time purchase pack priced from shop template 2 and grants its rewards on a
 * successful payment callback. Purchase stores a pack index in buyIndex before calling PayAndroid.
 * PayCallBack reads that index to pick the reward branch, because the callback receives only a
 * success flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FirstPackPanel : PanelLogic
{
    private int buyIndex = 0;

    public FirstPackPanel() : base("FirstPackPanel")
    {
    }

    protected override void OnInit()
    {
        buyIndex = 0;
    }

    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);

        // The Value of shop template 2 is passed to PayAndroid as the amount string.
        ShopInfo info = TemplateManager.GetTemplateData<ShopInfoData>().GetTemplate(2);
        BindButton("Purchase", () =>
        {
            PayCall(1, info.Value,"首充礼包");
        });
        
        BindButton("CloseBtn", HideSelf);
    }

    protected override void OnClose(bool pushSelf)
    {
    }

    private void PayCall(int index, string num, string info)
    {
        // Stored before payment so PayCallBack, which gets only a bool, knows which pack was
        // bought.
        buyIndex = index;

        Debug.Log("iappay");
        TJSingleton<LORVOTEC>.Instance.PayAndroid(num, info, "1", PayCallBack);
    }

    private void PayCallBack(bool result)
    {
        if (result)
        {
            // NoAD and ad removal happen on every successful payment, before the switch, so they
            // apply even when buyIndex matches no case.
            Player.instance.NoAD = true;
            TJSingleton<LORVOTEC>.Instance.RemoveAd();
            switch (buyIndex)
            {
                      case 1:
                          {
                              //首充礼包
                              Umeng.GA.Bonus(3000, Umeng.GA.BonusSource.Source4);
                              Umeng.GA.Buy("buy_novice_packs", 1, 1.0);
                              Player.instance.AddCoin(3000);
                              // The FirstPack pref and hiding the scene object named FirstPack
                              // mark the pack as bought.
                              PlayerPrefs.SetInt("FirstPack", 1);
                              GameObject.Find("FirstPack").SetActive(false);
                              HideSelf();

                              // The 3000 coins are added in either branch; if the player lacks
                              // cloth 13202 it is granted and shown in AwardPanel, otherwise
                              // AwardPanel opens with the "coin:3000" and "100:40" strings.
                              if (!Player.instance.allClothes.Contains(13202))
                              {
                                  var cloth = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(13202);
                                  UIManager.CreatePanel<AwardPanel>(true, cloth);
                                  Player.instance.GetCloth(cloth, null);
                              }
                              else
                              {
                                  UIManager.CreatePanel<AwardPanel>(true, "coin:3000", "100:40");
                              }

                              Debug.Log(1);
                              TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("buy novice packs");
                          }
                          break;
                      default:
                          {
                              Debug.Log("default");
                          }
                          break;
            }
        }
        else
        {
            Debug.Log("pay failed");
        }
    }

    /// <summary>
    /// Grants every entry of the cloth template table to the player, returning early if the player,
    /// the template data or its data array is null.
    /// </summary>
    private static void NewMenuOption()
    {
        if (Player.instance == null) return;
        if (TemplateManager.GetTemplateData<ClothInfoData>() == null) return;
        var templateClothInfo = TemplateManager.GetTemplateData<ClothInfoData>().data;
        if (templateClothInfo == null) return;
        for (int i = 0; i < templateClothInfo.Length; i++)
        {
            Player.instance.GetCloth(templateClothInfo[i], null);
        }
    }
}
