/*
 * Starts analytics, sharing, two ad networks, payment, region blocking, wake-up reminders and
 * tools in turn, each in its own try/catch so one failing step only logs an error and the later
 * steps still run. Ad calls go through a list of network wrappers. With one wrapper every call
 * goes straight to it. With two or more, each IsXReady call rebuilds a list of ready indexes, and
 * the matching ShowX rotates through it, starting at a random slot. The index of the network that
 * last showed each ad kind is kept so that string callbacks and close calls reach that same
 * network.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LORVOTEC : TJSingleton<LORVOTEC>
{
	#region 初始化
	/// <summary>
	/// Null only if InitAnalyze throws before assigning it; the Analyze* wrappers check it and then
	/// only log.
	/// </summary>
	TJAnalyze analyze;
	AnalyzaBase channelAnalyza;
	UMShareAndroid share;
	PayBase pay;
	AdLocation adLocation;
	AwakeAds awakeHint;
	TJTools tools;
	/// <summary>
	/// Filled in init order, so GdtAds sits at index 0 and LanmeiAds at 1. Every ready list and
	/// cur/turn index below is a position in this list, so its order must stay fixed after init.
	/// </summary>
	List<AdsBase> adsList = new List<AdsBase>();

	#region 管理广告

	/// <summary>
	/// Each list is rebuilt by its IsXReady call with the indexes of ready networks. ShowX calls
	/// IsXReady first, so it always rotates over a fresh list.
	/// </summary>
	List<int> bannerReadyList = new List<int>();
	List<int> insertReadyList = new List<int>();
	List<int> incentReadyList = new List<int>();
	List<int> splashReadyList = new List<int>();
	/// <summary>
	/// cur* fields hold the adsList index of the network that last showed each ad kind, or -1
	/// before any show; callbacks and close calls are routed by them. Splash shows write
	/// curIncentIndex, not curSplashIndex.
	/// </summary>
	int curBannerIndex = -1;
	int curInsertIndex = -1;
	int curIncentIndex = -1;
	int curVideoIndex = -1;
	int curNativeIndex = -1;
	int curSplashIndex = -1;
	/// <summary>
	/// turn* fields are slots in the matching ready list, not adsList indexes; -1 means rotation
	/// has not started, so the first show picks a random slot.
	/// </summary>
	int turnBannerIndex = -1; //按顺序播放
	int turnInsertIndex = -1; //按顺序播放
	int turnIncentIndex = -1; //按顺序播放
	int turnVideoIndex = -1;  //按顺序播放
	int turnNativeIndex = -1; //按顺序播放
	int turnSplashIndex = -1; //按顺序播放
	#endregion
	private void Start()
	{
		Init();
	}

	/// <summary>
	/// A failed step leaves its field null; if InitAds throws after adding the first network,
	/// adsList holds only that one and the single-network paths are used.
	/// </summary>
	void Init()
	{
		try
		{
			ShowSDKData();
		}
		catch (System.Exception e)
		{
			TJLogError("打印数据错误:" + e.Message);
		}
		try
		{
			InitAnalyze();
		}
		catch (System.Exception e)
		{
			TJLogError("统计初始化错误:" + e.Message);
		}
		try
		{
			InitShare();
		}
		catch (System.Exception e)
		{
			TJLogError("分享初始化错误:" + e.Message);
		}
		try
		{
			InitAds();
		}
		catch (System.Exception e)
		{
			TJLogError("广告初始化错误:" + e.Message);
		}
		try
		{
			InitPay();
		}
		catch (System.Exception e)
		{
			TJLogError("支付初始化错误:" + e.Message);
		}
		try
		{
			InitAdLocation();
		}
		catch (System.Exception e)
		{
			TJLogError("地区屏蔽初始化错误:" + e.Message);
		}
		try
		{
			InitAwake();
		}
		catch (System.Exception e)
		{
			TJLogError("唤醒初始化错误:" + e.Message);
		}
		try
		{
			InitTools();
		}
		catch (System.Exception e)
		{
			TJLogError("辅助工具初始化错误:" + e.Message);
		}

	}

	/// <summary>
	/// 打印SDKData数据
	/// </summary>
	void ShowSDKData()
	{
		// GetValue(null) reads static fields; a public instance field here would throw, and Init
		// would log the print error instead.
		var sdkFields = typeof(SDKData).GetFields();
		string sdkMsg = "\n#################### 以下是SDK信息 ####################\n";
		foreach (var field in sdkFields)
		{
			sdkMsg += string.Format("### {0}: {1}\n", DataType.GetDataTypeName(field.Name), typeof(SDKData).GetField(field.Name).GetValue(null));
		}
		sdkMsg += "#################### 以上是SDK信息 ####################\n";
		TJLog(sdkMsg);
	}

	/// <summary>
	/// 读取SDKData某个值
	/// </summary>
	/// <returns></returns>
	string GetSDKDataValue(string valueName)
	{
		// Returns null when SDKData has no public field of that name, so callers can test for null
		// and fall back.
		string value = null;
		if (typeof(SDKData).GetField(valueName) != null)
		{
			value = typeof(SDKData).GetField(valueName).GetValue(null).ToString();
		}
		return value;
	}

	/// <summary>
	/// 初始化统计
	/// </summary>
	void InitAnalyze()
	{
		analyze = new TJAnalyze();
		// The extra key is passed only when SDKData declares ReyunKey; otherwise the
		// three-argument Init is used.
		string reyunKey = GetSDKDataValue("ReyunKey");
		if (reyunKey != null)
		{
			analyze.Init("taptap", "ANALYTICS_APP_ID", "ANALYTICS_CHANNEL_KEY", reyunKey);
		}
		else
		{
			analyze.Init("taptap", "ANALYTICS_APP_ID", "ANALYTICS_CHANNEL_KEY");
		}
		TJLog("初始化统计完成");
	}

	/// <summary>
	/// 初始化分享
	/// </summary>
	void InitShare()
	{
		share = new UMShareAndroid();
		#region 官方微信
		share.Init("WEIXIN_APP_ID", "WEIXIN_APP_SECRET", "QQ_APP_ID", "QQ_APP_KEY", "WEIBO_APP_KEY", "WEIBO_APP_SECRET");
		#endregion

		TJLog("初始化分享完成");
	}

	/// <summary>
	/// 初始化广告
	/// </summary>
	void InitAds()
	{
		// Clearing first keeps the first network at index 0 if InitAds runs again.
		adsList.Clear();

		#region 广点通 广告
		AdsBase gdtAds = new GdtAds();
		// Each key is read from SDKData by field name; a missing field yields null, which goes to
		// Init unchanged.
		string gdtAppId = GetSDKDataValue("GdtAppId");
		string gdtBannerKey = GetSDKDataValue("GdtBannerKey");
		string gdtInsertKey = GetSDKDataValue("GdtInsertKey");
		string gdtIncentInsertKey = GetSDKDataValue("GdtIncentInsertKey");
		string gdtNativeKey = GetSDKDataValue("GdtNativeKey");
		string gdtIncentSplashKey = GetSDKDataValue("GdtIncentSplashKey");
		gdtAds.Init(gdtAppId, gdtBannerKey, gdtInsertKey, gdtIncentInsertKey, gdtNativeKey, gdtIncentSplashKey);
		TJLog("广点通 广告初始化完成");
		// Added first, so it is index 0. ShowNative, ShowAwake and RemoveAd find it by type rather
		// than by index.
		adsList.Add(gdtAds);
		#endregion

		#region 蓝莓
		AdsBase lmAds = new LanmeiAds();
		lmAds.Init("LANMEI_APP_ID", "taptap");
		TJLog("蓝莓 广告初始化完成");
		adsList.Add(lmAds);
		#endregion

	}

	/// <summary>
	/// 初始化支付
	/// </summary>
	void InitPay()
	{
		pay = new IapPay();//爱贝
		pay.Init("IAP_APP_ID", "1",
			"IAP_RSA_PUBLIC_KEY",
			"IAP_PRIVATE_KEY",
			"1",
			string.Empty
			);

		TJLog("爱贝 支付初始化完成");
	}

	/// <summary>
	/// 地区屏蔽初始化
	/// </summary>
	void InitAdLocation()
	{
		// Built only when SDKData declares TjAppKey; otherwise adLocation stays null and
		// GetAdLocState reports UnUse.
		if (typeof(SDKData).GetField("TjAppKey") != null)
		{
			adLocation = new AdLocation();
			adLocation.Init(typeof(SDKData).GetField("TjAppKey").GetValue(null).ToString());
			TJLog("地区屏蔽初始化完成");
		}
	}

	/// <summary>
	/// 唤醒初始化
	/// </summary>
	void InitAwake()
	{
		// Built only when SDKData declares AwakeTime; its value goes to Init as a string.
		if (typeof(SDKData).GetField("AwakeTime") != null)
		{
			awakeHint = new AwakeAds();
			awakeHint.Init(typeof(SDKData).GetField("AwakeTime").GetValue(null).ToString());
			TJLog("唤醒提示初始化完成");
		}
	}

	/// <summary>
	/// 辅助工具初始化
	/// </summary>
	void InitTools()
	{
		tools = new TJTools();
		TJLog("辅助工具初始化完成");
	}
	#endregion

	#region 基础功能
	/// <summary>
	/// 异步发送事件
	/// </summary>
	/// <param name="event_name"></param>
	/// <param name="dict"></param>
	public void AnalyzeEvent(string event_name, Dictionary<string, string> dict = null)
	{
		TJLog("统计事件:" + event_name);
		if (analyze != null)
		{
			analyze.Events(event_name, dict);
		}
	}

	public void AnalyzeEventBegin(string event_name)
	{
		TJLog("统计事件开始:" + event_name);
		if (analyze != null)
		{
			analyze.EventsBegin(event_name);
		}
	}

	public void AnalyzeEventEnd(string event_name)
	{
		TJLog("统计事件结束:" + event_name);
		if (analyze != null)
		{
			analyze.EventsEnd(event_name);
		}
	}

	/// <summary>
	/// 统计支付
	/// </summary>
	public void AnalyzePay(string price, string productDes, string productAmount = null)
	{
		TJLog("支付统计");
		if (analyze != null)
		{
			analyze.Pay(price, productDes, productAmount);
		}
	}

	/// <summary>
	/// 统计 玩家的游戏货币交易（游戏进行过程中的游戏货币交易）
	/// </summary>
	/// <param name="itemName"></param>
	/// <param name="itemAmount"></param>
	/// <param name="itemTotalPrice"></param>
	public void AnalyzeEconomy(string itemName, string itemAmount, string itemTotalPrice)
	{
		TJLog("游戏货币交易");
		if (analyze != null)
		{
			analyze.Economy(itemName, itemAmount, itemTotalPrice);
		}
	}

	/// <summary>
	/// 统计玩家任务、关卡数据
	/// </summary>
	/// <param name="questId">关卡名字</param>
	/// <param name="questStatu">关卡状态</param>
	public void AnalyzeQuest(string questId, string questStatu, string questType)
	{
		TJLog("统计玩家任务、关卡数据");
		if (analyze != null)
		{
			analyze.Quest(questId, questStatu, questType);
		}
	}

	/// <summary>
	/// 广告回调
	/// </summary>
	/// <param name="result"></param>
	private void OnADCallBack(string result)
	{
		TJLog("广告回调:" + result);
		// With a single network every result goes to it, whatever kind of ad it names.
		if (adsList.Count == 1)//正常调用
		{
			adsList[0].OnADCallback(result);
		}
		else if (adsList.Count >= 2)
		{
			// The network is chosen by substring, tested in the order Banner, Insert,
			// Incent/Splash, Video, Native, so a result containing both Banner and Insert goes to
			// the banner network. Splash and Video results use curIncentIndex because ShowSplash
			// and ShowIncent (the rewarded video) store their network there.
			if (result.Contains("Banner"))
			{
				ForwardADCallback(curBannerIndex, result);
			}
			else if (result.Contains("Insert"))
			{
				ForwardADCallback(curInsertIndex, result);
			}
			else if (result.Contains("Incent") || result.Contains("Splash"))
			{
				ForwardADCallback(curIncentIndex, result);
			}
			else if (result.Contains("Video"))
			{
				ForwardADCallback(curIncentIndex, result);
			}
			else if (result.Contains("Native"))
			{
				ForwardADCallback(curNativeIndex, result);
			}
		}
	}

	// Before any network has shown that kind of ad, the result goes to every network.
	void ForwardADCallback(int index, string result)
	{
		if (index >= 0)
		{
			adsList[index].OnADCallback(result);
			return;
		}
		foreach (AdsBase ads in adsList)
		{
			ads.OnADCallback(result);
		}
	}
	#endregion

	#region SDK接口方法
	//判断开屏广告准备状态
	public bool IsSplashReady()
	{
		TJLog("判断 横幅 广告状态");
		// Every IsXReady works the same way: a single network is asked directly; with more, all
		// are asked and the ready indexes are stored; an empty adsList gives false.
		if (adsList.Count == 1)//正常调用
		{
			return adsList[0].IsSplashReady();
		}
		else if (adsList.Count >= 2)//混合平台调用
		{
			splashReadyList.Clear();
			for (int x = 0; x < adsList.Count; x++)
			{
				if (adsList[x].IsSplashReady())
				{
					splashReadyList.Add(x);
				}
			}
			return splashReadyList.Count > 0;
		}
		return false;
	}
	/// <summary>
	/// 展示开屏
	/// </summary>
	/// <param name="act"></param>
	public void ShowSplash(System.Action<bool> act = null)
	{
		TJLog("展示 开屏 广告");
		if (IsSplashReady())
		{
			if (adsList.Count == 1)//正常调用
			{
				adsList[0].ShowSplash(act);
				curIncentIndex = 0;
			}
			if (adsList.Count >= 2)//混合平台调用
			{
				if (turnSplashIndex == -1)//要开始轮换
				{
					// Rotation example: the ready list is [0,1] and the random start picks slot 1,
					// so the next shows use slots 0, then 1. If the list later shrinks to [1],
					// slot 1 is out of range and wraps to 0, so the slot is always checked against
					// the current list length.
					turnSplashIndex = Random.Range(0, splashReadyList.Count);
				}
				else
				{
					turnSplashIndex++;
					if (turnSplashIndex >= splashReadyList.Count)
					{
						turnSplashIndex = 0;
					}
				}

				// Splash shares curIncentIndex with rewarded video, so a later splash or incent
				// callback reaches whichever of the two showed last.
				curIncentIndex = splashReadyList[turnSplashIndex];
				adsList[curIncentIndex].ShowSplash(act);
			}
		}
		else
		{
			TJLogError("无可用开屏");
		}
	}

	//判断横幅广告准备状态
	public bool IsBannerReady()
	{
		TJLog("判断 横幅 广告状态");
		if (adsList.Count == 1)//正常调用
		{
			return adsList[0].IsBannerReady();
		}
		else if (adsList.Count >= 2)//混合平台调用
		{
			bannerReadyList.Clear();
			for (int x = 0; x < adsList.Count; x++)
			{
				if (adsList[x].IsBannerReady())
				{
					bannerReadyList.Add(x);
				}
			}
			return bannerReadyList.Count > 0;
		}
		return false;
	}
	/// <summary>
	/// 展示横幅
	/// </summary>
	/// <param name="act"></param>
	public void ShowBanner(System.Action<bool> act = null)
	{
		TJLog("展示 横幅 广告");
		if (IsBannerReady())
		{
			if (adsList.Count == 1)//正常调用
			{
				adsList[0].ShowBanner(act);
			}
			if (adsList.Count >= 2)//混合平台调用
			{
				if (turnBannerIndex == -1)//要开始轮换
				{
					turnBannerIndex = Random.Range(0, bannerReadyList.Count);
				}
				else
				{
					turnBannerIndex++;
					if (turnBannerIndex >= bannerReadyList.Count)
					{
						turnBannerIndex = 0;
					}
				}
				// When rotation moves to another network, that network's banner is closed first,
				// so only one network shows a banner. Showing again on the same network skips the
				// close.
				if (curBannerIndex != -1 && bannerReadyList[turnBannerIndex] != curBannerIndex)
				{
					adsList[curBannerIndex].CloseBanner();
				}
				curBannerIndex = bannerReadyList[turnBannerIndex];
				adsList[curBannerIndex].ShowBanner(act);
			}
		}
		else
		{
			TJLogError("无可用横幅");
		}

	}
	/// <summary>
	/// 关闭横幅
	/// </summary>
	public void CloseBanner()
	{
		TJLog("关闭 横幅 广告");
		if (adsList.Count == 1)//正常调用
		{
			adsList[0].CloseBanner();
		}
		// With several networks, only the one that showed last is closed. Before any show
		// curBannerIndex is -1, so nothing happens.
		if (adsList.Count >= 2 && curBannerIndex >= 0)
		{
			adsList[curBannerIndex].CloseBanner();
		}
	}

	//判断插屏广告准备状态
	public bool IsInsertReady()
	{
		TJLog("判断 插屏 广告状态");
		if (adsList.Count == 1)//正常调用
		{
			return adsList[0].IsInsertReady();
		}
		else if (adsList.Count >= 2)//混合平台调用
		{
			insertReadyList.Clear();
			for (int x = 0; x < adsList.Count; x++)
			{
				if (adsList[x].IsInsertReady())
				{
					insertReadyList.Add(x);
				}
			}
			return insertReadyList.Count > 0;
		}
		return false;
	}
	/// <summary>
	/// 展示插屏
	/// </summary>
	/// <param name="act"></param>
	public void ShowInsert(System.Action<bool> act = null)
	{
		TJLog("展示 插屏");
		if (IsInsertReady())
		{
			if (adsList.Count == 1)//正常调用
			{
				if (adsList[0].IsInsertReady())
				{
					adsList[0].ShowInsert(act);
				}
			}
			else if (adsList.Count >= 2)//混合平台调用
			{
				if (turnInsertIndex == -1)//要开始轮换
				{
					turnInsertIndex = Random.Range(0, insertReadyList.Count);
				}
				else
				{
					turnInsertIndex++;
					if (turnInsertIndex >= insertReadyList.Count)
					{
						turnInsertIndex = 0;
					}
				}

				// The chosen network is kept in curInsertIndex so its Insert callbacks are routed
				// back to it.
				curInsertIndex = insertReadyList[turnInsertIndex];
				adsList[curInsertIndex].ShowInsert(act);
			}
		}
		else
		{
			TJLogError("无可用插屏");
		}

	}

	//判断激励视频广告准备状态
	public bool IsIncentReady()
	{
		TJLog("判断 激励 视频广告状态");
		if (adsList.Count == 1)//正常调用
		{
			return adsList[0].IsIncentReady();
		}
		else if (adsList.Count >= 2)//混合平台调用
		{
			incentReadyList.Clear();
			for (int x = 0; x < adsList.Count; x++)
			{
				if (adsList[x].IsIncentReady())
				{
					incentReadyList.Add(x);
				}
			}
			return incentReadyList.Count > 0;
		}
		return false;

	}
	/// <summary>
	/// 展示激励视频
	/// </summary>
	/// <param name="act"></param>
	public void ShowIncent(System.Action<bool> act = null)
	{
		TJLog("展示 激励 视频");
		if (IsIncentReady())
		{
			if (adsList.Count == 1)//正常调用
			{
				if (adsList[0].IsIncentReady())
				{
					adsList[0].ShowIncent(act);
				}
			}
			else if (adsList.Count >= 2)//混合平台调用
			{
				if (turnIncentIndex == -1)//要开始轮换
				{
					turnIncentIndex = Random.Range(0, incentReadyList.Count);
				}
				else
				{
					turnIncentIndex++;
					if (turnIncentIndex >= incentReadyList.Count)
					{
						turnIncentIndex = 0;
					}
				}

				// As with insert, the adsList index is stored so incent callbacks return to this
				// network.
				curIncentIndex = incentReadyList[turnIncentIndex];
				adsList[curIncentIndex].ShowIncent(act);
			}
		}
		else
		{
			TJLogError("无可用激励视频");
		}

	}

	/// <summary>
	/// 展示原生
	/// </summary>
	public void ShowNative(System.Action<bool> act = null)
	{
		TJLog("展示 原生 广告");
		for (int x = 0; x < adsList.Count; x++)
		{
			// Native ads go only to GdtAds wrappers, found by type. Every match is shown, and the
			// last match's index is kept for CloseNative.
			if (adsList[x] is GdtAds)
			{
				curNativeIndex = x;
				adsList[x].ShowNative(act);
			}
		}
	}

	/// <summary>
	/// 关闭原生
	/// </summary>
	public void CloseNative()
	{
		TJLog("关闭 原生 广告");
		// Stays -1 until ShowNative finds a GdtAds wrapper, so closing before any show does
		// nothing.
		if (curNativeIndex >= 0)
		{
			adsList[curNativeIndex].CloseNative();
		}
	}

	/// <summary>
	/// 展示 唤醒广告
	/// </summary>
	/// <param name="act"></param>
	public void ShowAwake(System.Action<bool> act = null)
	{
		TJLog("展示 唤醒 广告");
		for (int x = 0; x < adsList.Count; x++)
		{
			if (adsList[x] is GdtAds)
			{
				adsList[x].ShowAwake(act);
			}
		}
	}

	/// <summary>
	/// 移除广告
	/// </summary>
	public void RemoveAd()
	{
		TJLog("移除广告");
		for (int x = 0; x < adsList.Count; x++)
		{
			// Stops at the first GdtAds wrapper, whereas ShowNative and ShowAwake visit every
			// match.
			if (adsList[x] is GdtAds)
			{
				adsList[x].RemoveAd();
				break;
			}
		}
	}
	/// <summary>
	/// Android支付 
	/// </summary>
	/// <param name="moneyAmount">支付金额(单位分)</param>
	/// <param name="productName">商品名称</param>
	public void PayAndroid(string moneyAmount, string productName, string productDesc, System.Action<bool> payCallBack)
	{
		TJLog("Android 支付金额:" + moneyAmount + ",商品名称:" + productName + ",商品描述:" + productDesc);
		// pay is null only if InitPay threw before assigning it; the purchase is then skipped with
		// a log, and payCallBack is not invoked here.
		if(pay != null)
		{
			pay.Pay(moneyAmount, productName, productDesc, payCallBack);
		}
		else
		{
			TJLog("支付未初始化");
		}
	}

	/// <summary>
	/// iOS支付 
	/// </summary>
	/// <param name="index">支付编码</param>
	/// <param name="payCallBack">支付回调</param>
	public void PayApple(int index, ApplePay.PayCallback payCallBack)
	{
		TJLog("苹果支付编码:" + index);
		// Goes to ApplePay directly rather than through pay, so it does not depend on InitPay
		// having run.
		ApplePay.Buy(index, payCallBack);
	}
	/// <summary>
	/// iOS恢复购买(需要到后台操作交易状态)
	/// </summary>
	/// <param name="index">支付编码</param>
	/// <param name="payCallBack">支付回调</param>
	public void RestoreApple(int index, ApplePay.PayCallback payCallBack)
	{
		TJLog("苹果恢复购买支付编码:" + index);
		ApplePay.Restore(index, payCallBack);
	}

	/// <summary>
	/// Hands the payment result string to the pay object built in InitPay.
	/// </summary>
	private void OnPayResult(string result)
	{
		TJLog("支付回调:" + result);
		pay.OnPayResult(result);
	}

	/// <summary>
	/// 注意：SDK不会缓存登录信息，只是将登录界面展示出来。每次调用均会拉起登陆界面，请CP游戏开发者妥善处理登录入口游戏不要频繁调用此接口。
	/// 调用登录接口。登录接口会每次弹出登录界面
	/// </summary>
	public void LoginPayAccount()
	{
		TJLog("登录");
		pay.OnLoginGame();
	}

	/// <summary>
	/// 建议CP游戏开发者在通过“设置—切换账号”菜单等合适的入口，调用此切换账号接口。SDK会清空保存的用户信息，并以返回值的形式返回切换账号前的登录信息。
	/// 切换账号
	/// SDK会清空保存的用户信息，并以返回值的形式返回切换账号前的登录信息。
	/// </summary>
	public void SwitchPayAccount()
	{
		TJLog("切换账号");
		pay.OnSwitchAccount();
	}
	#endregion

	#region 分享
	/// <summary>
	/// 分享
	/// </summary>
	/// <param name="title">标题</param>
	/// <param name="content">内容</param>
	/// <param name="imaPath">图片</param>
	/// <param name="url">超链接</param>
	/// <param name="act">回调</param>
	public void Share(string title, string content, string imaPath, string url, System.Action<bool> act = null)
	{
		// All Share overloads forward to the wrapper built in InitShare; they differ only in
		// passing an isSame flag or a target Platform.
		share.Share(title, content, imaPath, url, act);
	}

	public void Share(string title, string content, string imagePath, string url, bool isSame, System.Action<bool> act = null)
	{
		share.Share(title, content, imagePath, url, isSame, act);
	}

	public void Share(Platform platform, string title, string content, string imagePath, string url, System.Action<bool> act = null)
	{
		share.Share(platform, title, content, imagePath, url, act);
	}

	public void SetShare(Platform platform, string title, string content, string imagePath, string url)
	{
		share.SetShare(platform, title, content, imagePath, url);
	}
	/// <summary>
	/// Hands the share result string to the wrapper built in InitShare.
	/// </summary>
	void OnShareResult(string result)
	{
		share.OnShareResult(result);
	}
	#endregion

	#region 地区屏蔽
	/// <summary>
	/// 获取屏蔽状态
	/// </summary>
	/// <returns></returns>
	public AdLocation.AdLocState GetAdLocState()
	{
		// UnUse tells callers that region blocking was never set up, because TjAppKey was missing
		// or init failed.
		if (adLocation != null)
			return adLocation.GetAdLocState();
		else
			return AdLocation.AdLocState.UnUse;
	}
	/// <summary>
	/// 地区屏蔽回调
	/// </summary>
	/// <param name="result"></param>
	void OnADLocCallBack(string result)
	{
		// Hands the region result string to adLocation, which exists only when TjAppKey was found.
		adLocation.OnADLocCallBack(result);
	}

	#endregion

	#region 唤醒
	/// <summary>
	/// 设置唤醒时间
	/// </summary>
	/// <param name="time"></param>
	public void SetAwakeTime(int time)
	{
		// Only when InitAwake found AwakeTime; otherwise awakeHint is null.
		if (awakeHint != null)
		{
			awakeHint.SetTime(time);
		}
	}

	/// <summary>
	/// 唤醒回调
	/// </summary>
	/// <param name="result"></param>
	void OnAwakeResult(string result)
	{
		// Hands the wake result string to the reminder object built in InitAwake.
		awakeHint.OnAwakeResult(result);
	}
	#endregion

	#region GameCenter
	public void CommitScore(int score)
	{
	}

	public void ShowLeardBoard()
	{
		GameCenterManager.ShowLeardBoard();
	}

	public void QuitGame()
	{
		TJLog("准备退出游戏");
		// Quitting is delegated to the TJTools instance built in InitTools.
		tools.QuitGame();
	}

	private void OnDestroy()
	{
		TJLog("终结游戏");
		// Tells analytics that the game is ending when this object is destroyed.
		analyze.QuitGame();
	}
	#endregion
}
