/*
 * Draws a full-screen test panel of immediate-mode buttons that call LORVOTEC.Instance for splash,
 * incent, banner and insert displays, sharing, payment, custom events and quitting. Each call gets
 * a per-feature callback that only logs whether it succeeded. Start calls Setup once, before any
 * button can be pressed, and each row is one horizontal group.
 */
using System.Collections.Generic;
using UnityEngine;

public class Demo : MonoBehaviour {

    // Use this for initialization
    void Start () {
        LORVOTEC.Instance.Setup();
	}

    /// <summary>
    /// Unity can call OnGUI several times per frame for layout and input events, and
    /// GUILayout.Button returns true only on the click, so each action fires once per press.
    /// </summary>
    private void OnGUI()
    {
        GUILayout.BeginHorizontal();
        // Every button is a tenth of the screen tall and either the full width or half of it, so
        // each row of one or two buttons spans the width and the eight rows take 80% of the
        // height.
        if (GUILayout.Button("展示开屏", GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("展示开屏");
            LORVOTEC.Instance.ShowSplash(SplashCallBack);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("展示激励广告", GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("展示开屏");
            // When IsIncentReady is false the code falls back to ShowSplash and still passes
            // IncentCallBack, so that callback's log then reports on the splash call.
            if (LORVOTEC.Instance.IsIncentReady())
            {
                LORVOTEC.Instance.ShowIncent(IncentCallBack);
            }
            else
            {
                Debug.Log("激励广告不可用");
                LORVOTEC.Instance.ShowSplash(IncentCallBack);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("展示Banner", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("展示Banner");
            LORVOTEC.Instance.ShowBanner(BannerCallBack);
        }
        if (GUILayout.Button("关闭Banner", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("关闭Banner");
            LORVOTEC.Instance.CloseBanner();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("展示插屏", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("展示插屏");
            LORVOTEC.Instance.ShowInsert(InsertCallBack);
        }
        if (GUILayout.Button("检测插屏状态", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            // Only reads and logs the readiness flag; nothing is shown.
            bool result = LORVOTEC.Instance.IsInsertReady();
            Debug.Log("插屏状态:" + result);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("分享", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("分享");
            // Share gets null and an empty string as its fourth and fifth arguments; the next
            // button's overload adds Platform.WEIXIN as a leading argument.
            LORVOTEC.Instance.Share("标题", "这里是内容", null, "", ShareCallBack);
        }
        if (GUILayout.Button("分享(微信)", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("分享(微信)");
            LORVOTEC.Instance.Share(Platform.WEIXIN, "标题", "这里是内容", null, "", ShareCallBack);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("支付", GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("支付");
            // The payment result arrives only through PayCallBack, which logs it.
            LORVOTEC.Instance.PayAndroid("1", "20钻石", "获得20钻石", PayCallBack);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("事件1", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
             Debug.Log("事件1");
             LORVOTEC.Instance.AnalyzeEvent("自定义事件1", null);
        }
        if (GUILayout.Button("事件2 (含字典参数)", GUILayout.Width(Screen.width / 2), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("事件2(含字典参数)");
            // Event parameters go in as a string-to-string dictionary, so numbers such as 500 are
            // passed as text; the first event passes null instead.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("addCoin", "500");
            dic.Add("addDiamond", "20");
            LORVOTEC.Instance.AnalyzeEvent("自定义事件2", dic);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("退出游戏", GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 10f)))
        {
            Debug.Log("退出游戏");
            LORVOTEC.Instance.QuitGame();
        }
        GUILayout.EndHorizontal();
    }

    // 开屏的回调方法
    private void SplashCallBack(bool success)
    {
        // Each callback takes one bool and only writes a log line, so none of them changes game
        // state.
        if(success)
        {
            Debug.Log("开屏已展示");
        }
        else
        {
            Debug.Log("开屏展示失败");
        }
    }

    // 横幅的回调方法
    private void BannerCallBack(bool success)
    {
        if (success)
        {
            Debug.Log("横幅已展示");
        }
        else
        {
            Debug.Log("横幅展示失败");
        }
    }

    // 插屏的回调方法
    private void InsertCallBack(bool success)
    {
        if (success)
        {
            Debug.Log("插屏已展示");
        }
        else
        {
            Debug.Log("插屏展示失败");
        }
    }

    // 激励视频的回调方法
    private void IncentCallBack(bool success)
    {
        if (success)
        {
            Debug.Log("激励视频已展示");
        }
        else
        {
            Debug.Log("激励视频展示失败");
        }
    }

    // 分享的回调方法
    private void ShareCallBack(bool success)
    {
        if (success)
        {
            Debug.Log("分享成功");
        }
        else
        {
            Debug.Log("分享失败");
        }
    }

    // 支付的回调方法
    private void PayCallBack(bool success)
    {
        if (success)
        {
            Debug.Log("支付成功");
        }
        else
        {
            Debug.Log("支付失败");
        }
    }
}
