/*
 * Ad-free provider. Every ready check returns true, and rewarded and interstitial requests invoke
 * their callback at once without dispatching any event. Banner and native calls do nothing.
 */
using UnityEngine;

public class FreeAdsService : AdsServiceLike
{
    [PostConstruct]
    public void Initialize()
    {
        // The delayed banner call reaches the empty ShowBannerAd, so it has no visible effect.
        AsyncTaskUtils.Invoke(DelayInit, 2);
    }

    private void DelayInit()
    {
        ShowBannerAd(AdsUtils.GetBannerAdRect());
    }

    public bool IsRewardedReady()
    {
        return true;
    }

    public void ShowRewarded(object adsEventSource, VoidCallback onSuccess)
    {
        onSuccess?.Invoke();
    }

    public bool IsInterstitialReady()
    {
        return true;
    }

    public void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess = null)
    {
        onSuccess?.Invoke();
    }

    public void ShowBannerAd(Rect bannerAdRect)
    {
    }

    public bool IsNativeAdReady()
    {
        return true;
    }

    public void ShowNativeAd(object adsEventSource, Rect androidRect)
    {
    }

    public void CloseNativeAd()
    {
    }
}
