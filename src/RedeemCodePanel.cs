/*
 * Checks a typed redeem code against a fixed list. On a match it shows a reward, hides itself,
 * saves a flag in PlayerPrefs and hides the main panel's redeem button. Status messages appear in
 * a label that then fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class RedeemCodePanel : PanelLogic
{
    public RedeemCodePanel() : base(UIType.RedeemCodePanel)
    {

    }

    protected override void OnInit()
    {
        keys = new List<string>();
        closeColor = new Color(1, 1, 1, 0);
        // Codes are compared by exact string match, so spaces or extra characters around the input
        // make the check fail.
        keys.Add("56922385");
        keys.Add("57868916");
        keys.Add("30924574");
        keys.Add("82512540");
        keys.Add("75446424");
        keys.Add("72155520");
        keys.Add("57491710");
        keys.Add("52378081");
        keys.Add("59015491");
        keys.Add("88915128");
        input = gameObject.FindChild<InputField>("InputField");
        log = gameObject.FindChild<Text>("Log");
        BindButton("YesBtn", Redeem);
        BindButton("CloseBtn", ()=> { HideSelf(); });
    }

    List<string> keys;
    Text log;
    Color closeColor;
    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
    }

    InputField input;
    void Redeem ()
    {
        string textdata = input.text;
        if(string.IsNullOrEmpty(textdata))
        {
            Log("请输入兑换码");
            return;
        }
        if(!keys.Contains(textdata))
        {
            Log("兑换码错误");
            return;
        }
        UIManager.CreatePanel<AwardPanel>(true, "coin:1000", "100:5", "101:5", "102:5", "103:5", "104:5", "105:5", "106:5");
        HideSelf();
        // The flag is saved only after a valid code; the button is hidden only when a MainPanel
        // script is found.
        PlayerPrefs.SetInt("RedeemCode", 1);
        MainPanel mainpanel = UIManager.GetPanelScript<MainPanel>();
        if (mainpanel != null)
            mainpanel.gameObject.FindChild("RedeemCodeBtn").SetActive(false);
    }

    protected override void OnClose(bool pushSelf)
    {
    }  

    /// <summary>
    /// Shows a message in full white, holds it for one second with a white-to-white tween, then
    /// fades its alpha to 0 over another second. DOKill cancels an earlier message's tweens so each
    /// new message restarts the timing.
    /// </summary>
    void Log(string logText)
    {
        log.text = logText;
        log.color = Color.white;
        log.DOKill();
        log.DOColor(Color.white, 1).OnComplete(()=> { log.DOColor(closeColor, 1); });
    }
}
