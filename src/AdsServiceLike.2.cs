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
/// Ad service contract; each Show call takes the object that raised the request as its event
/// source.
/// </summary>
public interface AdsServiceLike {
    bool IsRewardedReady();

    void ShowRewarded(object adsEventSource, VoidCallback onSuccess);

    bool IsInterstitialReady();

    /// <summary>
    /// onSuccess defaults to null, so callers may skip the completion callback.
    /// </summary>
    void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null);
    void ShowBannerAd(Rect bannerAdRect);
    bool IsNativeAdReady();
    /// <summary>
    /// The rect is in Android screen space, as the dialog views compute it.
    /// </summary>
    void ShowNativeAd(object adsEventSource, Rect nativeAdRect);
    void CloseNativeAd();
}
