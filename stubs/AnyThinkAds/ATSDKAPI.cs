// Stand-in for the AnyThinkAds (TopOn) ad SDK: SDK start-up, plain: each call is logged and the
// SDK never answers.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        public static void setChannel(string channel) => Debug.Log("[AnyThinkAds] setChannel " + channel);

        public static void initCustomMap(Dictionary<string, string> map) => Debug.Log("[AnyThinkAds] initCustomMap");

        public static void setLogDebug(bool on) => Debug.Log("[AnyThinkAds] setLogDebug " + on);

        public static void addNetworkGDPRInfo(int networkType, Dictionary<string, object> info) => Debug.Log("[AnyThinkAds] addNetworkGDPRInfo " + networkType);

        public static void initSDK(string appId, string appKey, ATSDKInitListener listener) => Debug.Log("[AnyThinkAds] initSDK appId=" + appId);
    }
}
