// Stand-in for the AnyThinkAds (TopOn) ad SDK: layout and size types, the banner load key, the
// demo's ATManager and the bundled MiniJSON serializer.
using System.Text.Encodings.Web;
using System.Text.Json;
using AnyThinkAds.Api;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATNativeItemProperty
    {
        public int x, y, width, height;
        public string backgroundColor, textColor;
        public int textSize;
        public bool usesPixel;

        public ATNativeItemProperty(int x, int y, int width, int height, string backgroundColor, string textColor, int textSize, bool usesPixel)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.backgroundColor = backgroundColor;
            this.textColor = textColor;
            this.textSize = textSize;
            this.usesPixel = usesPixel;
        }
    }

    public class ATNativeConfig
    {
        public ATNativeItemProperty parentProperty, adLogoProperty, appIconProperty, ctaButtonProperty, descProperty, mainImageProperty, titleProperty;
    }

    public class ATNativeAdView
    {
        public readonly ATNativeConfig config;

        public ATNativeAdView(ATNativeConfig config)
        {
            this.config = config;
        }
    }

    public class ATSize
    {
        public int width, height;
        public bool usesPixel;

        public ATSize(int width, int height, bool usesPixel)
        {
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
        }
    }

    public class ATRect
    {
        public int x, y, width, height;
        public bool usesPixel;

        public ATRect(int x, int y, int width, int height, bool usesPixel)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
        }
    }

    public class ATBannerAdLoadingExtra
    {
        /// <summary>Load-extra key whose value is the banner's ATSize.</summary>
        public static readonly string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
    }
}

namespace AnyThinkAds.Demo
{
    public class ATManager
    {
        /// <summary>The native ad view on screen, so the one rendered is the one cleaned.</summary>
        public static ATNativeAdView anyThinkNativeAdView;

        public static void loadToolsPlugins()
        {
            Debug.Log("[AnyThinkAds] loadToolsPlugins");
        }
    }
}

namespace AnyThinkAds.ThirdParty.MiniJSON
{
    public static class Json
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>JSON text of dictionaries, lists, strings, numbers, booleans and null.</summary>
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, Options);
        }
    }
}
