/*
 * Declares the social sharing targets and holds, in one static class, the keys and IDs that the
 * release channel's services use. These cover analytics, advertising, sharing and in-app payment.
 * Being const, every value is fixed when the code is compiled, so changing one means building
 * again.
 */
using UnityEngine;
using System.Xml.Serialization;
/// <summary>
/// Members take 0 to 4 in order, so reordering them changes any number stored or compared.
/// </summary>
public enum Platform
{
    SINA,
    WEIXIN,
    WEIXIN_CIRCLE,
    QQ,
    QZONE,
}
/// <summary>
/// Grouped by service; many names match members of the channel data enums, such as GdtAppId,
/// TjAppKey and IapPayAppId.
/// </summary>
public static class SDKData
{

    //TapTap
    public const string ChannelId = "taptap";
    public const string TjAppKey = "YOUR_TJ_APP_KEY";


    public const string UMENG_APPKEY = "YOUR_UMENG_APPKEY";


    public const string TalkingDataKey = "YOUR_TALKINGDATA_KEY";
    public const string ReyunKey = "YOUR_REYUN_KEY";

    //GDT
    public const string GdtAppId = "YOUR_GDT_APP_ID";
    public const string GdtBannerKey = "YOUR_GDT_BANNER_KEY";
    public const string GdtInsertKey = "YOUR_GDT_INSERT_KEY";
    public const string GdtIncentInsertKey = ""; // 激励插屏暂未申请
    public const string GdtNativeKey = "";
    public const string GdtSplashKey = "YOUR_GDT_SPLASH_KEY";
    public const string GdtIncentSplashKey = "YOUR_GDT_INCENT_SPLASH_KEY";
    /// <summary>
    /// Held as a string, like IapPayWaresId, even though it is written as a number.
    /// </summary>
    public const string AwakeTime = "20";

    public const string WeixinKey = "YOUR_WEIXIN_KEY";
    public const string WeixinSecret = "YOUR_WEIXIN_SECRET";

    public const string QqKey = "YOUR_QQ_KEY";
    public const string QqSecret = "YOUR_QQ_SECRET";

    public const string SinaKey = "YOUR_SINA_KEY";
    public const string SinaSecret = "YOUR_SINA_SECRET";

    public const string SharePath = "";

    //PayForIAP

    public const string IapPayAppId = "YOUR_IAPPAY_APP_ID";
    public const string IapPayWaresId = "1";
    public const string IapPayPrivateKey = "YOUR_IAPPAY_PRIVATE_KEY";
    public const string IapPayPublicKey = "YOUR_IAPPAY_PUBLIC_KEY";

    //Vungle
    public const string VungleAppId = "YOUR_VUNGLE_APP_ID";
    public const string VunglePlaceId = "YOUR_VUNGLE_PLACEMENT_ID";

    //Landmei
    public const string LanmeiAppId = "YOUR_LANMEI_APP_ID";

    //Iap
    /// <summary>
    /// API账户ID
    /// </summary>
    public const string IapPayAcId = "";

}
