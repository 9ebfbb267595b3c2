/*
 * Names the settings a release channel can carry. These are build details such as product name,
 * bundle version, icon and define symbols, service keys for every platform, an iOS store ID, and
 * Android ad, store, payment and analytics keys. The members only label values and hold none
 * themselves.
 */
using UnityEngine;
using System.Xml.Serialization;

public enum ChannelBaseInfoType
{
    ChannelId,
    ChannelCN,
    Platform,
    ProductName,
    BundleId,
    BundleVersion,
    ShortBundleVersion,
    BundleVersionCode,
    Icon,
    Splash,
    DefineSymbol,
    AndroidLib,
    MetaDataX,
}

/// <summary>
/// Several members share names with SDKData constants, such as UMENG_APPKEY and SharePath.
/// </summary>
public enum ChannelBaseDataType
{
    UMENG_APPKEY,
    TalkingDataKey,
    ChannelId,
    ApplovinKey,
    VungleKey,
    WeixinKey,
    WeixinSecret,
    QqKey,
    QqSecret,
    SinaKey,
    SinaSecret,
    SharePath,
}

public enum ChannelIOSDataType
{
    AppStoreId,
}
public enum ChannelAndroidDataType
{
    GdtAppId,
    GdtBannerKey,
    GdtInsertKey,
    GdtIncentInsertKey,
    GdtNativeKey,
    GdtSplashKey,
    GdtIncentSplashKey,
    MeizuAppId,
    MeizuAppKey,
    YumiId,
    M4399Key,
    AppName,
    TjAppKey,
    AwakeTime,
    OppoAppId,
    OppoBannerKey,
    OppoInsertKey,
    OppoAppKey,
    OppoAppSecret,
    LenovoBannerKey,
    LenovoInsertKey,
    LenovoIncentVideoKey,
    VivoAppId,
    VivoCpId,
    VivoAppKey,
    IapPayAppId,
    IapPayWaresId,
    IapPayPrivateKey,
    IapPayPublicKey,
    AliAppId,
    AliBannerKey,
    AliInsertKey,
    AliIncentKey,
    AliSplashKey,

    X7AppKey,
    X7RSA,

    ReyunKey,

    VungleAppId,
    VunglePlaceId,

    LanmeiAppId,

    QHOPENSDK_APPID,
    QHOPENSDK_APPKEY,
    QHOPENSDK_PRIVATEKEY,

    XiaomiAppId,
    XiaomiAppKey,
}
