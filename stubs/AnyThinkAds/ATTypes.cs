// Stand-in for the AnyThinkAds (TopOn) ad SDK: layout and size types, the banner load key, the
// demo's ATManager and the bundled MiniJSON serializer (handed on to System.Text.Json).
using System.Text.Json;
using AnyThinkAds.Api;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATNativeItemProperty
    {
        /// <summary>
        /// Every argument is dropped in this stub, unlike the SDK's class, which keeps the
        /// position, size and styling it is given; ATSize and ATRect drop theirs the same way.
        /// </summary>
        public ATNativeItemProperty(int x, int y, int width, int height, string backgroundColor, string textColor, int textSize, bool usesPixel) { }
    }

    public class ATNativeConfig
    {
        public ATNativeItemProperty parentProperty, adLogoProperty, appIconProperty, ctaButtonProperty, descProperty, mainImageProperty, titleProperty;
    }

    public class ATNativeAdView
    {
        public ATNativeAdView(ATNativeConfig config) { }
    }

    public class ATSize
    {
        public ATSize(int width, int height, bool usesPixel) { }
    }

    public class ATRect
    {
        public ATRect(int x, int y, int width, int height, bool usesPixel) { }
    }

    public class ATBannerAdLoadingExtra
    {
        public static readonly string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
    }
}

namespace AnyThinkAds.Demo
{
    public class ATManager
    {
        public static ATNativeAdView anyThinkNativeAdView;

        public static void loadToolsPlugins() => Debug.Log("[AnyThinkAds] loadToolsPlugins");
    }
}

namespace AnyThinkAds.ThirdParty.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) => JsonSerializer.Serialize(obj);
    }
}
