// Stand-in for the AnyThinkAds (TopOn) ad SDK: the rewarded video, interstitial, native and banner
// formats. A load makes a placement ready after ATCallbacks.LoadSeconds; showing uses it up, so a
// placement is ready only between a load and the next show.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        private readonly ATPlacements _placements = new ATPlacements("rewarded video");
        private ATRewardedVideoListener _listener;

        public void setListener(ATRewardedVideoListener listener)
        {
            Debug.Log("[AnyThinkAds] ATRewardedVideo.setListener");
            _listener = listener;
        }

        public void addsetting(string unitId, Dictionary<string, object> setting)
        {
            Debug.Log("[AnyThinkAds] ATRewardedVideo.addsetting " + unitId + " for " + setting.Count + " networks");
        }

        public void loadVideoAd(string unitId, Dictionary<string, string> extra)
        {
            _placements.Load(unitId, id => _listener?.onRewardedVideoAdLoaded(id),
                (id, code, msg) => _listener?.onRewardedVideoAdLoadFail(id, code, msg));
        }

        public bool hasAdReady(string unitId)
        {
            return _placements.IsReady(unitId);
        }

        /// <summary>Plays the ready video: start now, then end, reward and close (rewarded) once it has played.</summary>
        public void showAd(string unitId)
        {
            Debug.Log("[AnyThinkAds] ATRewardedVideo.showAd " + unitId);
            if (!_placements.Take(unitId))
            {
                ATCallbacks.Post(0f, () => _listener?.onRewardedVideoAdPlayFail(unitId, "-1", "no ad ready"));
                return;
            }
            ATCallbacks.Post(0f, () => _listener?.onRewardedVideoAdPlayStart(unitId));
            ATCallbacks.Post(ATCallbacks.PlaySeconds, () =>
            {
                _listener?.onRewardedVideoAdPlayEnd(unitId);
                _listener?.onReward(unitId);
                _listener?.onRewardedVideoAdPlayClosed(unitId, true);
            });
        }
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        private readonly ATPlacements _placements = new ATPlacements("interstitial");
        private ATInterstitialAdListener _listener;

        public void setListener(ATInterstitialAdListener listener)
        {
            Debug.Log("[AnyThinkAds] ATInterstitialAd.setListener");
            _listener = listener;
        }

        public void loadInterstitialAd(string unitId, Dictionary<string, string> extra)
        {
            _placements.Load(unitId, id => _listener?.onInterstitialAdLoad(id),
                (id, code, msg) => _listener?.onInterstitialAdLoadFail(id, code, msg));
        }

        public bool hasInterstitialAdReady(string unitId)
        {
            return _placements.IsReady(unitId);
        }

        /// <summary>Shows the ready ad now and closes it once it has played.</summary>
        public void showInterstitialAd(string unitId)
        {
            Debug.Log("[AnyThinkAds] ATInterstitialAd.showInterstitialAd " + unitId);
            if (!_placements.Take(unitId))
            {
                ATCallbacks.Post(0f, () => _listener?.onInterstitialAdFailedToShow(unitId));
                return;
            }
            ATCallbacks.Post(0f, () => _listener?.onInterstitialAdShow(unitId));
            ATCallbacks.Post(ATCallbacks.PlaySeconds, () => _listener?.onInterstitialAdClose(unitId));
        }
    }

    public class ATNativeAd
    {
        public static readonly ATNativeAd Instance = new ATNativeAd();

        private readonly ATPlacements _placements = new ATPlacements("native");
        private readonly Dictionary<string, ATNativeAdView> _rendered = new Dictionary<string, ATNativeAdView>();
        private ATNativeAdListener _listener;

        public void setListener(ATNativeAdListener listener)
        {
            Debug.Log("[AnyThinkAds] ATNativeAd.setListener");
            _listener = listener;
        }

        public void setLocalExtra(string unitId, Dictionary<string, string> extra)
        {
            Debug.Log("[AnyThinkAds] ATNativeAd.setLocalExtra " + unitId);
        }

        public void loadNativeAd(string unitId, Dictionary<string, string> extra)
        {
            _placements.Load(unitId, id => _listener?.onAdLoaded(id),
                (id, code, msg) => _listener?.onAdLoadFail(id, code, msg));
        }

        public bool hasAdReady(string unitId)
        {
            return _placements.IsReady(unitId);
        }

        /// <summary>Puts the ready ad on screen in the view's layout and reports the impression; nothing when none is ready.</summary>
        public void renderAdToScene(string unitId, ATNativeAdView view)
        {
            if (!_placements.Take(unitId))
            {
                Debug.Log("[AnyThinkAds] ATNativeAd.renderAdToScene " + unitId + ": no ad ready");
                return;
            }
            ATNativeItemProperty p = view.config.parentProperty;
            Debug.Log("[AnyThinkAds] ATNativeAd.renderAdToScene " + unitId + (p == null ? "" : " at " + p.x + "," + p.y + " " + p.width + "x" + p.height));
            _rendered[unitId] = view;
            ATCallbacks.Post(0f, () => _listener?.onAdImpressed(unitId));
        }

        public void cleanAdView(string unitId, ATNativeAdView view)
        {
            bool shown = view != null && _rendered.TryGetValue(unitId, out ATNativeAdView current) && current == view;
            Debug.Log("[AnyThinkAds] ATNativeAd.cleanAdView " + unitId + (shown ? ": removed" : ": not on screen"));
            if (shown)
            {
                _rendered.Remove(unitId);
            }
        }
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        private readonly ATPlacements _placements = new ATPlacements("banner");
        private readonly Dictionary<string, ATRect> _shownAt = new Dictionary<string, ATRect>();
        private readonly HashSet<string> _visible = new HashSet<string>();
        private ATBannerAdListener _listener;

        public void setListener(ATBannerAdListener listener)
        {
            Debug.Log("[AnyThinkAds] ATBannerAd.setListener");
            _listener = listener;
        }

        public void loadBannerAd(string unitId, Dictionary<string, object> extra)
        {
            _placements.Load(unitId, id => _listener?.onAdLoad(id),
                (id, code, msg) => _listener?.onAdLoadFail(id, code, msg));
        }

        /// <summary>Shows the loaded banner at the rect and reports the impression; nothing when none is loaded.</summary>
        public void showBannerAd(string unitId, ATRect rect)
        {
            if (!_placements.IsReady(unitId))
            {
                Debug.Log("[AnyThinkAds] ATBannerAd.showBannerAd " + unitId + ": no banner loaded");
                return;
            }
            Debug.Log("[AnyThinkAds] ATBannerAd.showBannerAd " + unitId + " at " + rect.x + "," + rect.y + " " + rect.width + "x" + rect.height);
            _shownAt[unitId] = rect;
            _visible.Add(unitId);
            ATCallbacks.Post(0f, () => _listener?.onAdImpress(unitId));
        }

        /// <summary>Shows a hidden banner again where it was.</summary>
        public void showBannerAd(string unitId)
        {
            bool placed = _shownAt.ContainsKey(unitId);
            Debug.Log("[AnyThinkAds] ATBannerAd.showBannerAd " + unitId + (placed ? ": shown again" : ": never placed"));
            if (placed)
            {
                _visible.Add(unitId);
            }
        }

        public void hideBannerAd(string unitId)
        {
            Debug.Log("[AnyThinkAds] ATBannerAd.hideBannerAd " + unitId);
            _visible.Remove(unitId);
        }

        /// <summary>Removes the banner: it must be loaded again before it can show.</summary>
        public void cleanBannerAd(string unitId)
        {
            Debug.Log("[AnyThinkAds] ATBannerAd.cleanBannerAd " + unitId);
            _placements.Take(unitId);
            _shownAt.Remove(unitId);
            _visible.Remove(unitId);
        }
    }
}
