// The SDK test panel (scene Demo) and the Umeng example (scene Example), pressed as a player would.
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoSceneTests
{
    /// <summary>
    /// Labels are clicked one by one in the order given, so later presses see the state left by
    /// earlier ones.
    /// </summary>
    static void Press(params string[] labels) { foreach (var l in labels) Game.Click(l); }
    static bool Logged(string line) => Engine.Log.Contains(line);

    [Fact]
    public void DemoButtonsReachTheSDK()
    {
        if (Isolated.Run(this)) return;
        Game.Start("Demo");
        Assert.True(Game.Shows("LORVOTEC"));
        // Every request is pressed with no ad, share or pay platform available, so the logged
        // lines checked below are the failure and error paths.
        Press("展示开屏", "展示激励广告", "展示Banner", "关闭Banner", "展示插屏", "检测插屏状态", "分享", "分享(微信)", "支付", "事件1", "事件2 (含字典参数)");
        Assert.True(Logged("Error: 无可用开屏") && Logged("激励广告不可用") && Logged("Error: 无可用横幅") && Logged("关闭 横幅 广告"));
        Assert.True(Logged("Error: 无可用插屏") && Logged("插屏状态:False"));
        // Both share buttons are expected to log the same failure line, hence exactly two.
        Assert.Equal(2, Engine.Log.Count(l => l == "分享失败"));
        Assert.True(Logged("Share to WEIXIN: 标题 (no share platform)") && Logged("支付回调:Fail") && Logged("支付失败"));
        Assert.True(Logged("Analyze event: 自定义事件1") && Logged("Analyze event: 自定义事件2 {addCoin=500, addDiamond=20}"));
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
        Press("退出游戏");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ExampleSendsLevelEventsToUmeng()
    {
        if (Isolated.Run(this)) return;
        Game.Start("Example");
        Press("StartLevel", "FinishLevel");
        // Comparing the whole log requires exactly these four lines, in this order, and nothing
        // else logged.
        Assert.Equal(new[] { "Umeng start: app key App Store", "Umeng log on", "Umeng start level: your level name", "Umeng finish level: your level name" }, Engine.Log);
        Game.NoErrors();
    }
}
