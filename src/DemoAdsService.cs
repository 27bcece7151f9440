/*
 * Simulated ad provider that drives placeholder panels in DemoAdsView instead of real ads, and
 * every ready check returns true. Rewarded and interstitial requests start the panel countdown
 * and, after a delay of RewardedShowTime, run the callback and dispatch a Rewarded event. Two
 * seconds after construction it shows the banner at the rect from AdsUtils.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class DemoAdsService : AdsServiceLike
{
    /// <summary>
    /// Also read by DemoAdsView, which counts down this many one-second ticks, so the panel closes
    /// about when the delayed reward fires.
    /// </summary>
    public const int RewardedShowTime = 1;

    private DemoAdsView adsPanel
    {
        // Resolved on every access, so the panel must be registered with PopupMediator under
        // PanelKeys.DemoAds before any show call.
        get { return (DemoAdsView) StrangeIocUtils.GetInstance<PopupMediator>().GetPanel(PanelKeys.DemoAds); }
    }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)] public IEventDispatcher dispatcher { get; set; }

    public bool IsRewardedReady()
    {
        return true;
    }

    [PostConstruct]
    public void Initialize()
    {
        AsyncTaskUtils.Invoke(DelayInit, 2);
    }

    private void DelayInit()
    {
        ShowBannerAd();
    }

    public void ShowRewarded(object adsEventSource, VoidCallback onSuccess)
    {
        adsPanel.ShowRewarded();
        AsyncTaskUtils.Invoke(() =>
        {
            onSuccess?.Invoke();
            dispatcher.Dispatch(NotificationType.AdsCommonEvent,
                new AdsEvent(adsEventSource, AdsShowType.RewardedVideo, AdsActionType.Rewarded));
        }, RewardedShowTime);
    }

    public bool IsInterstitialReady()
    {
        return true;
    }

    public void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess)
    {
        adsPanel.ShowInterstitialAd();
        AsyncTaskUtils.Invoke(() =>
        {
            onSuccess?.Invoke();
            // Interstitials also report AdsActionType.Rewarded, tagged with the InterstitialAd
            // show type.
            dispatcher.Dispatch(NotificationType.AdsCommonEvent,
                new AdsEvent(adsEventSource, AdsShowType.InterstitialAd, AdsActionType.Rewarded));
        }, RewardedShowTime);
    }

    /// <summary>
    /// DelayInit's parameterless call binds to this overload; the source argument is ignored.
    /// </summary>
    public void ShowBannerAd(object adsEventSource = null)
    {
        ShowBannerAd(AdsUtils.GetBannerAdRect());
    }

    public void ShowBannerAd(Rect androidRect)
    {
        adsPanel.ShowBannerAd(androidRect);
    }

    public bool IsNativeAdReady()
    {
        return true;
    }

    public void ShowNativeAd(object adsEventSource, Rect androidRect)
    {
        var rect = new Rect(androidRect.x, androidRect.y, androidRect.width, androidRect.height);
        adsPanel.ShowNativeAd(rect);
    }

    public void CloseNativeAd()
    {
        adsPanel.CloseNativeAd();
    }
}
