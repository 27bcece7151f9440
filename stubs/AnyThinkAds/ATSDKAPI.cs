// Stand-in for the AnyThinkAds (TopOn) ad SDK: SDK start-up, and the callback pump that hands the
// SDK's answers to the listeners on later frames, as the real SDK does from its native side.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        internal static bool initialized;

        public static void setChannel(string channel)
        {
            Debug.Log("[AnyThinkAds] setChannel " + channel);
        }

        public static void initCustomMap(Dictionary<string, string> map)
        {
            Debug.Log("[AnyThinkAds] initCustomMap " + map.Count + " entries");
        }

        public static void setLogDebug(bool on)
        {
            Debug.Log("[AnyThinkAds] setLogDebug " + on);
        }

        public static void addNetworkGDPRInfo(int networkType, Dictionary<string, object> info)
        {
            Debug.Log("[AnyThinkAds] addNetworkGDPRInfo " + networkType + " " + info.Count + " keys");
        }

        /// <summary>Succeeds when both the app id and key are given; loads before that fail.</summary>
        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            Debug.Log("[AnyThinkAds] initSDK appId=" + appId);
            initialized = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appKey);
            if (initialized)
            {
                ATCallbacks.Post(0f, () => listener?.initSuccess());
            }
            else
            {
                ATCallbacks.Post(0f, () => listener?.initFail("app id or app key is empty"));
            }
        }
    }

    /// <summary>
    /// Runs posted callbacks on the frame (UnityEngine.StandIn.Frames step) when their delay in
    /// unscaled seconds has passed, one frame later at the earliest.
    /// </summary>
    internal static class ATCallbacks
    {
        /// <summary>Time from a load request to its loaded callback.</summary>
        internal const float LoadSeconds = 0.5f;

        /// <summary>How long a full-screen ad plays before it is closed.</summary>
        internal const float PlaySeconds = 1f;

        private static float _now;
        private static readonly List<KeyValuePair<float, Action>> _pending = new List<KeyValuePair<float, Action>>();

        static ATCallbacks()
        {
            Frames.OnStep += Step;
        }

        internal static void Post(float delay, Action callback)
        {
            _pending.Add(new KeyValuePair<float, Action>(_now + delay, callback));
        }

        private static void Step()
        {
            _now += Time.unscaledDeltaTime;
            List<KeyValuePair<float, Action>> due = _pending.FindAll(p => p.Key <= _now);
            _pending.RemoveAll(p => p.Key <= _now);
            foreach (KeyValuePair<float, Action> p in due)
            {
                try
                {
                    p.Value();
                }
                catch (Exception e)
                {
                    Debug.LogError("[AnyThinkAds] callback failed: " + e);
                }
            }
        }
    }

    /// <summary>Load state of one ad format's placements: loading, then ready until shown (or cleaned).</summary>
    internal class ATPlacements
    {
        private readonly string _format;
        private readonly HashSet<string> _loading = new HashSet<string>();
        private readonly HashSet<string> _ready = new HashSet<string>();

        internal ATPlacements(string format)
        {
            _format = format;
        }

        internal void Load(string unitId, Action<string> onLoaded, Action<string, string, string> onFail)
        {
            Debug.Log("[AnyThinkAds] load " + _format + " " + unitId);
            if (!ATSDKAPI.initialized || string.IsNullOrEmpty(unitId))
            {
                string message = ATSDKAPI.initialized ? "placement id is empty" : "SDK not initialized";
                ATCallbacks.Post(0f, () => onFail(unitId, "-1", message));
                return;
            }
            if (_ready.Contains(unitId))
            {
                ATCallbacks.Post(0f, () => onLoaded(unitId));
                return;
            }
            if (!_loading.Add(unitId))
            {
                return;
            }
            ATCallbacks.Post(ATCallbacks.LoadSeconds, () =>
            {
                _loading.Remove(unitId);
                _ready.Add(unitId);
                onLoaded(unitId);
            });
        }

        internal bool IsReady(string unitId)
        {
            return unitId != null && _ready.Contains(unitId);
        }

        /// <summary>Uses up the loaded ad; false when none was ready.</summary>
        internal bool Take(string unitId)
        {
            return unitId != null && _ready.Remove(unitId);
        }
    }
}
