using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;

/// <summary>
/// The first two providers have fixed values, so Free takes 3.
/// </summary>
public enum AdsProvider {
    Demo = 1,
    TopOn = 2,
    Free
}

public enum AdsActionType {
    Shown,
    Clicked,
    Rewarded,
    Closed
}

/// <summary>
/// Callbacks for each stage of one ad's life, mirroring the AdsActionType values.
/// </summary>
public interface AdsEventListenerLike {
    void OnAdShown();
    void OnAdReward();
    void OnAdClicked();
    void OnAdClosed();
}

/// <summary>
/// Contract every ad backend implements, so the game can switch backends without changing callers.
/// </summary>
public interface AdsServiceLike
{
    /// <summary>
    /// 激励视频是否准备好
    /// </summary>
    /// <returns></returns>
    bool IsRewardedReady();

    /// <summary>
    /// 显示激励视频广告
    /// </summary>
    /// <param name="adsEventSource"></param>
    /// <param name="onSuccess"></param>
    void ShowRewarded(object adsEventSource, VoidCallback onSuccess);

    /// <summary>
    /// 插屏广告是否准备好
    /// </summary>
    /// <returns></returns>
    bool IsInterstitialReady();

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    /// <param name="adsEventSource"></param>
    /// <param name="onSuccess">defaults to null, so callers may skip the completion callback</param>
    void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null);

    /// <summary>
    /// 展示 BannerAd, 传入 bannerAdRect 指定坐标位置，如果不传则使用默认配置的 坐标
    /// </summary>
    /// <param name="bannerAdRect"></param>
    void ShowBannerAd(Rect bannerAdRect);

    /// <summary>
    /// 原生广告是否准备好
    /// </summary>
    /// <returns></returns>
    bool IsNativeAdReady();

    /// <summary>
    /// 展示 原生广告, 传入 androidRect 指定坐标位置，如果不传则使用默认配置的 坐标
    /// </summary>
    /// <param name="adsEventSource"></param>
    /// <param name="androidRect"></param>
    void ShowNativeAd(object adsEventSource, Rect androidRect);

    /// <summary>
    /// 关闭原生广告
    /// </summary>
    void CloseNativeAd();
}
