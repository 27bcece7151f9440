// Stand-in for the AnyThinkAds (TopOn) ad SDK: the listener interfaces the game implements.
namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
        void initFail(string msg);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdLoadFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayStart(string unitId);
        void onRewardedVideoAdPlayEnd(string unitId);
        void onRewardedVideoAdPlayFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayClosed(string unitId, bool isReward);
        void onRewardedVideoAdPlayClicked(string unitId);
        void onReward(string unitId);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdShow(string unitId);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdStartPlayingVideo(string unitId);
        void onInterstitialAdEndPlayingVideo(string unitId);
        void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message);
        void onInterstitialAdClick(string unitId);
        void onInterstitialAdClose(string unitId);
    }

    public interface ATNativeAdListener
    {
        void onAdLoaded(string unitId);
        void onAdLoadFail(string unitId, string code, string message);
        void onAdImpressed(string unitId);
        void onAdClicked(string unitId);
        void onAdVideoStart(string unitId);
        void onAdVideoEnd(string unitId);
        void onAdVideoProgress(string unitId, int progress);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string unitId);
        void onAdLoadFail(string unitId, string code, string message);
        void onAdImpress(string unitId);
        void onAdClick(string unitId);
        void onAdClose(string unitId);
        void onAdAutoRefresh(string unitId);
        void onAdAutoRefreshFail(string unitId, string code, string message);
        void onAdCloseButtonTapped(string unitId);
    }
}
