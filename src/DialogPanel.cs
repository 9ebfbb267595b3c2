/*
 * Shows one of four child dialogs, chosen by the first show parameter, and hides the other three.
 * The shop and coin shop variants bind fixed buttons and return early. The notice and select
 * variants share one layout, with select used for any other name. That layout takes its prompt,
 * info, Yes callback and close-button visibility from positional parameters, which ShowDialog
 * packs in the order OnOpen reads them. Every bound button ends by calling HideSelf.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogPanel : PanelLogic
{
    /// <summary>
    /// Child dialog roots are looked up once in OnInit; each OnOpen deactivates the ones not
    /// chosen.
    /// </summary>
    GameObject NoticeDialog;
    GameObject SelectDialog;
    GameObject ShopDialog;
    GameObject CoinShopDialog;
    /// <summary>
    /// Holds NoticeDialog or SelectDialog for the current open, so the shared button and text
    /// lookups below work on whichever layout was picked.
    /// </summary>
    GameObject Dialog;
    GameObject CloseBtn;
    GameObject YesBtn;

    Text promptText;
    Text infoText;

    public DialogPanel() : base("DialogPanel") { }

    protected override void OnInit()
    {
        NoticeDialog = this.gameObject.FindChild("NoticeDialog");
        SelectDialog = this.gameObject.FindChild("SelectDialog");
        ShopDialog = this.gameObject.FindChild("ShopDialog");
        CoinShopDialog = this.gameObject.FindChild("CoinShopDialog");
    }

    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        SoundManager.Play(SoundManager.SoundType.openWindow);
        // Any name other than the three matched below falls through to the SelectDialog branch.
        var dialogName = (string)showParams[0];
        if (dialogName == "ShopDialog")
        {

            SelectDialog.SetActive(false);
            NoticeDialog.SetActive(false);
            CoinShopDialog.SetActive(false);

            BindButton("LevelBtn", () =>
            {
                TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("entrance_game");
                var mainPanel = UIManager.GetPanelScript<MainPanel>();
                if (mainPanel != null)
                {
                    // In the shop variant showParams[1] is a ClothInfo rather than a prompt
                    // string; it goes to StuffHelper.NeedStuff here and to MaterialShopPanel on
                    // the shop button.
                    StuffHelper.NeedStuff((ClothInfo) showParams[1]);
                    Launch.restart = true;
                    HideSelf();
                    mainPanel.StartGame();
                }
            });

            BindButton("ShopBtn", () =>
            {
                UIManager.CreatePanel<MaterialShopPanel>(true, showParams[1]);
                HideSelf();
            });

            BindButton("CloseShopBtn", () =>
            {
                HideSelf();
            });
            // Returning here skips the prompt and info setup, which expects strings in
            // showParams[1] and showParams[2].
            return;
        }
        
        
        if (dialogName == "CoinShopDialog")
        {
            SelectDialog.SetActive(false);
            NoticeDialog.SetActive(false);
            ShopDialog.SetActive(false);
            
            BindButton("CoinLevelBtn", () =>
            {
                var mainPanel = UIManager.GetPanelScript<MainPanel>();
                if (mainPanel != null)
                {
                    HideSelf();
                    mainPanel.StartGame();
                }
            });
            BindButton("CoinShopBtn", () =>
            {
                UIManager.CreatePanel<ShopPanel>();
                HideSelf();
            });
            BindButton("CloseCoinShopBtn", () =>
            {
                HideSelf();
            });
            return;
        }

        if (dialogName == "NoticeDialog")
        {
            Dialog = NoticeDialog;
            SelectDialog.SetActive(false);
            ShopDialog.SetActive(false);
            CoinShopDialog.SetActive(false);
        }
        else
        {
            Dialog = SelectDialog;
            NoticeDialog.SetActive(false);
            ShopDialog.SetActive(false);
            CoinShopDialog.SetActive(false);

            // Only the select layout binds a No button; it hides the panel just as Close does.
            BindButton("NoBtn", () =>
            {
                No();
            });
        }

        CloseBtn = Dialog.FindChild("CloseBtn");
        YesBtn = Dialog.FindChild("YesBtn");

        promptText = Dialog.FindChild("prompt").GetComponent<Text>();
        infoText = Dialog.FindChild("info").GetComponent<Text>();

        // Positional layout from ShowDialog: [1] prompt, [2] info, [3] Yes callback (may be null),
        // [4] whether the close button shows.
        promptText.text = (string)showParams[1];
        infoText.text = (string) showParams[2];

        // Casting showParams[4] needs all five parameters; ShowDialog always supplies them through
        // its defaults. With showCloseBtn false, CloseBtn is deactivated before its handler is
        // bound.
        if (!(bool)showParams[4])
        {
            CloseBtn.SetActive(false);
        }

        BindButton(YesBtn.GetComponent<Button>(), () =>
        {
            Yes((Action)showParams[3]);
        }, UIBase.ButtonAniType.shake, true, 0f, 118);

        BindButton(CloseBtn.GetComponent<Button>(), () =>
        {
            Close();
        }, UIBase.ButtonAniType.shake, true, 0f, 118);
    }

    protected override void OnClose(bool pushSelf)
    {

    }

    /// <summary>
    /// Entry point for notice and select dialogs; with the default null callback, Yes only hides
    /// the panel.
    /// </summary>
    public static void ShowDialog( string dialogName, string prompt, string info, Action OnYesCallBack = null, bool showCloseBtn = true)
    {
        UIManager.CreatePanel<DialogPanel>( true, dialogName, prompt, info, OnYesCallBack, showCloseBtn);
    }

    /// <summary>
    /// The panel is hidden before the callback runs, so a callback that opens another panel does so
    /// after this one is hidden.
    /// </summary>
    private void Yes(Action OnYesCallBack)
    {
        HideSelf();
        if (null != OnYesCallBack)
            OnYesCallBack();
    }

    private void No()
    {
        HideSelf();
    }

    private void Close()
    {
        HideSelf();
    }
}
