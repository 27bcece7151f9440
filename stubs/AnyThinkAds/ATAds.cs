// Stand-in for the AnyThinkAds (TopOn) ad SDK: the rewarded video, interstitial, native and banner
// formats, plain: each call is logged, nothing loads and no ad is ever ready.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        /// <summary>
        /// The listener is dropped in this stub, so no load, play or reward callback ever reaches
        /// the game, unlike the SDK, which calls it back as ads load and play.
        /// </summary>
        public void setListener(ATRewardedVideoListener listener) => Debug.Log("[AnyThinkAds] ATRewardedVideo.setListener");

        public void addsetting(string unitId, Dictionary<string, object> setting) => Debug.Log("[AnyThinkAds] ATRewardedVideo.addsetting " + unitId);

        public void loadVideoAd(string unitId, Dictionary<string, string> extra) => Debug.Log("[AnyThinkAds] ATRewardedVideo.loadVideoAd " + unitId);

        /// <summary>
        /// Always false in this stub, unlike the SDK, which answers true once a load for the unit
        /// has finished.
        /// </summary>
        public bool hasAdReady(string unitId) => false;

        public void showAd(string unitId) => Debug.Log("[AnyThinkAds] ATRewardedVideo.showAd " + unitId);
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        public void setListener(ATInterstitialAdListener listener) => Debug.Log("[AnyThinkAds] ATInterstitialAd.setListener");

        public void loadInterstitialAd(string unitId, Dictionary<string, string> extra) => Debug.Log("[AnyThinkAds] ATInterstitialAd.loadInterstitialAd " + unitId);

        public bool hasInterstitialAdReady(string unitId) => false;

        public void showInterstitialAd(string unitId) => Debug.Log("[AnyThinkAds] ATInterstitialAd.showInterstitialAd " + unitId);
    }

    public class ATNativeAd
    {
        public static readonly ATNativeAd Instance = new ATNativeAd();

        public void setListener(ATNativeAdListener listener) => Debug.Log("[AnyThinkAds] ATNativeAd.setListener");

        public void setLocalExtra(string unitId, Dictionary<string, string> extra) => Debug.Log("[AnyThinkAds] ATNativeAd.setLocalExtra " + unitId);

        public void loadNativeAd(string unitId, Dictionary<string, string> extra) => Debug.Log("[AnyThinkAds] ATNativeAd.loadNativeAd " + unitId);

        public bool hasAdReady(string unitId) => false;

        public void renderAdToScene(string unitId, ATNativeAdView view) => Debug.Log("[AnyThinkAds] ATNativeAd.renderAdToScene " + unitId);

        public void cleanAdView(string unitId, ATNativeAdView view) => Debug.Log("[AnyThinkAds] ATNativeAd.cleanAdView " + unitId);
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        public void setListener(ATBannerAdListener listener) => Debug.Log("[AnyThinkAds] ATBannerAd.setListener");

        public void loadBannerAd(string unitId, Dictionary<string, object> extra) => Debug.Log("[AnyThinkAds] ATBannerAd.loadBannerAd " + unitId);

        public void showBannerAd(string unitId, ATRect rect) => Debug.Log("[AnyThinkAds] ATBannerAd.showBannerAd " + unitId);

        public void showBannerAd(string unitId) => Debug.Log("[AnyThinkAds] ATBannerAd.showBannerAd " + unitId);

        public void hideBannerAd(string unitId) => Debug.Log("[AnyThinkAds] ATBannerAd.hideBannerAd " + unitId);

        public void cleanBannerAd(string unitId) => Debug.Log("[AnyThinkAds] ATBannerAd.cleanBannerAd " + unitId);
    }
}
