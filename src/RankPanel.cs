/*
 * Placeholder ranking panel that only opens through the base class and has no setup or close
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : PanelLogic
{
    public RankPanel() : base(UIType.RankPanel)
    {

    }

    protected override void OnInit()
    {
    } // 界面初始化时调用该函数


    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
    } // 打开界面时调用该函数

    protected override void OnClose(bool pushSelf)
    {
    } // 隐藏界面时调用该函数
}
