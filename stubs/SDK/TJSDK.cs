// Stands in for the TJ SDK's services: analytics, share, payment, ads, region blocking, wake-up, tools, Apple pay, Game Center.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnalyzaBase { }

/// <summary>Analytics: every event goes to the log.</summary>
public class TJAnalyze
{
	public void Init(string channel, string appId, string channelKey, string extraKey = null) { Debug.Log("Analyze init: " + channel + " " + appId); }
	public void Events(string name, Dictionary<string, string> dict)
	{
		Debug.Log("Analyze event: " + name + (dict == null ? "" : " {" + string.Join(", ", dict.Select(p => p.Key + "=" + p.Value)) + "}"));
	}
	public void EventsBegin(string name) { Debug.Log("Analyze event begin: " + name); }
	public void EventsEnd(string name) { Debug.Log("Analyze event end: " + name); }
	public void Pay(string price, string productDes, string productAmount) { Debug.Log("Analyze pay: " + price + " " + productDes + " " + productAmount); }
	public void Economy(string itemName, string itemAmount, string itemTotalPrice) { Debug.Log("Analyze economy: " + itemName + " " + itemAmount + " " + itemTotalPrice); }
	public void Quest(string questId, string questStatu, string questType) { Debug.Log("Analyze quest: " + questId + " " + questStatu + " " + questType); }
	public void QuitGame() { Debug.Log("Analyze quit"); }
}

/// <summary>Share: there is no share platform, so every share answers "Fail" through OnShareResult.</summary>
public class UMShareAndroid
{
	Action<bool> callback;
	public void Init(params string[] keys) { Debug.Log("Share init: no share platform"); }
	public void Share(string title, string content, string imagePath, string url, Action<bool> act) { Share(title, content, imagePath, url, false, act); }
	public void Share(string title, string content, string imagePath, string url, bool isSame, Action<bool> act) { Send("any", title, act); }
	// The game declares its own Platform enum, so the platform comes in as an Enum.
	public void Share(Enum platform, string title, string content, string imagePath, string url, Action<bool> act) { Send(platform.ToString(), title, act); }
	public void SetShare(Enum platform, string title, string content, string imagePath, string url) { Debug.Log("Share set for " + platform + ": " + title); }
	void Send(string platform, string title, Action<bool> act)
	{
		callback = act;
		Debug.Log("Share to " + platform + ": " + title + " (no share platform)");
		SDKMessage.Send("OnShareResult", "Fail");
	}
	public void OnShareResult(string result)
	{
		Action<bool> act = callback;
		callback = null;
		act?.Invoke(result == "Success");
	}
}

/// <summary>Payment: answers through OnPayResult, "Success" when Paid, else "Fail".</summary>
public class PayBase
{
	/// <summary>False (unpaid) in the player; only tests set it true to take the paid path.</summary>
	public static bool Paid;
	Action<bool> callback;
	public void Init(params string[] keys) { Debug.Log(GetType().Name + " init"); }
	public void Pay(string moneyAmount, string productName, string productDesc, Action<bool> act)
	{
		callback = act;
		Debug.Log("Pay " + moneyAmount + " for " + productName + ": " + (Paid ? "paid" : "unpaid"));
		SDKMessage.Send("OnPayResult", Paid ? "Success" : "Fail");
	}
	public void OnPayResult(string result)
	{
		Action<bool> act = callback;
		callback = null;
		act?.Invoke(result == "Success");
	}
	public void OnLoginGame() { Debug.Log("Pay login: no account service"); }
	public void OnSwitchAccount() { Debug.Log("Pay switch account: no account service"); }
}

public class IapPay : PayBase { }

/// <summary>Ads: none is ever ready; a show answers "&lt;Kind&gt;Fail" through OnADCallBack, which the kind routes back here.</summary>
public class AdsBase
{
	readonly Dictionary<string, Action<bool>> waiting = new Dictionary<string, Action<bool>>();
	public void Init(params string[] keys) { Debug.Log(GetType().Name + " init"); }
	public bool IsSplashReady() { return false; }
	public bool IsBannerReady() { return false; }
	public bool IsInsertReady() { return false; }
	public bool IsIncentReady() { return false; }
	public void ShowSplash(Action<bool> act) { Show("Splash", act); }
	public void ShowBanner(Action<bool> act) { Show("Banner", act); }
	public void ShowInsert(Action<bool> act) { Show("Insert", act); }
	public void ShowIncent(Action<bool> act) { Show("Incent", act); }
	public void ShowNative(Action<bool> act) { Show("Native", act); }
	public void ShowAwake(Action<bool> act) { Show("Awake", act); }
	public void CloseBanner() { }
	public void CloseNative() { }
	public void RemoveAd() { Debug.Log(GetType().Name + " ads removed"); }
	void Show(string kind, Action<bool> act)
	{
		waiting[kind] = act;
		Debug.Log(GetType().Name + ": no " + kind + " ad");
		SDKMessage.Send("OnADCallBack", kind + "Fail");
	}
	public void OnADCallback(string result)
	{
		string kind = waiting.Keys.FirstOrDefault(result.StartsWith);
		if (kind == null)
			return;
		Action<bool> act = waiting[kind];
		waiting.Remove(kind);
		act?.Invoke(result == kind + "Success");
	}
}

public class GdtAds : AdsBase { }

public class LanmeiAds : AdsBase { }

/// <summary>Region blocking: with no region service the answer, through OnADLocCallBack, is Close.</summary>
public class AdLocation
{
	public enum AdLocState { UnUse, Open, Close }
	AdLocState state;
	public void Init(string appKey) { SDKMessage.Send("OnADLocCallBack", AdLocState.Close.ToString()); }
	public AdLocState GetAdLocState() { return state; }
	public void OnADLocCallBack(string result) { state = (AdLocState)Enum.Parse(typeof(AdLocState), result); }
}

/// <summary>Wake-up reminders: there is no notification service, so no reminder ever answers.</summary>
public class AwakeAds
{
	public void Init(string time) { Debug.Log("Awake reminder init: " + time); }
	public void SetTime(int time) { Debug.Log("Awake reminder time: " + time); }
	public void OnAwakeResult(string result) { Debug.Log("Awake result: " + result); }
}

public class TJTools
{
	public void QuitGame() { Application.Quit(); }
}

public static class DataType
{
	/// <summary>Without the SDK's table of labels a field is shown by its own name.</summary>
	public static string GetDataTypeName(string name) { return name; }
}

public static class TJOption
{
	public static class BtnEvent
	{
		public const string BEClickStartGame = "BEClickStartGame";
	}
}

/// <summary>Apple pay answers straight through its callback: PayBase.Paid, false unless a test set it.</summary>
public static class ApplePay
{
	public delegate void PayCallback(bool success);
	public static void Buy(int index, PayCallback callback) { Debug.Log("Apple pay " + index); callback?.Invoke(PayBase.Paid); }
	public static void Restore(int index, PayCallback callback) { Debug.Log("Apple restore " + index); callback?.Invoke(PayBase.Paid); }
}

public static class GameCenterManager
{
	public static void ShowLeardBoard() { Debug.Log("Game Center: no leaderboard service"); }
}
