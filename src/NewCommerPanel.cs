/*
 * Grants a newcomer gift of 1000 coins and five each of items 101 to 106, sets NewCommerGift to 1
 * and closes; closing starts guide step 4.
 */
using UnityEngine;
using DG.Tweening;

public class NewCommerPanel : PanelLogic
{
    public NewCommerPanel() : base(UIType.NewCommerPanel)
    {

    }

    protected override void OnInit()
    {
    }
    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        BindButton("GetBtn", Get);
    }

    void Get()
    {
        Umeng.GA.Bonus(2000, Umeng.GA.BonusSource.Source3);
        UIManager.CreatePanel<AwardPanel>(true, "coin:1000", "101:5", "102:5", "103:5", "104:5", "105:5", "106:5");
        Player.instance.NewCommerGift = 1;
        HideSelf();
    }
    protected override void OnClose(bool pushSelf)
    {
        Player.instance.StartGuide(4);
    }
}
