/*
 * Loads and shows rewarded video, interstitial, native and banner ads through the SDK's singleton
 * APIs, and turns SDK listener callbacks into app-wide AdsCommonEvent dispatches. Initialize reads
 * the placement ids and app id/key from the injected environment and defers DelayInit, which on
 * Android or iOS starts the SDK, sets consent info, starts the rewarded and interstitial loads,
 * and then defers the banner and native loads. Each Show call stores one AdContext per ad type in
 * _adContextMap, replacing the previous one. The nested listener classes call back into OnAdShown,
 * OnAdReward, OnAdClicked and OnAdClosed, which look up that context and dispatch each event kind
 * once per context. Outside Android and iOS, rewarded and interstitial show requests grant the
 * reward at once.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;
using AnyThinkAds.Demo;
using UnityEngine;
using IEnvironment = Mmo.IEnvironment;

public class ToponAdManager : AdsServiceLike
{
	/// <summary>
	/// Time.time at the last rewarded loadVideoAd request. ReloadVideoIfNecessary compares it with
	/// _checkReloadRewardVideoTime to limit how often reloads are issued.
	/// </summary>
	private float _loadRewardVideoTime;

	/// <summary>
	/// The listeners are created lazily on the first load of their ad type, so setListener on each
	/// SDK singleton runs only once.
	/// </summary>
	private RewardedVideoListener _rewardedVideoListener;

	private NativeAdListener _nativeAdListener;

	private InterstitialAdListener _interstitialAdListener;

	private BannerCallback bannerCallback;

	/// <summary>
	/// Set only when a show request had to start an interstitial load. onInterstitialAdLoad then
	/// shows the ad as soon as it arrives and clears the flag.
	/// </summary>
	private bool _isShowInterstitial;

	[Inject]
	public IEnvironment environment { get; set; }

	/// <summary>
	/// Runs after injection because of PostConstruct, so environment is already set when it is read
	/// here.
	/// </summary>
	[PostConstruct]
	public void Initialize()
	{
		// These environment values overwrite the default field values declared near the end of the
		// class.
		this._anyThinkAdsAppId = this.environment["social.top-on.app-id"];
		this._anyThinkAdsAppKey = this.environment["social.top-on.app-key"];
		this.mPlacementId_rewardVideo_all = this.environment["social.top-on.rewardVideo-all"];
		this.mPlacementId_interstitial_all = this.environment["social.top-on.interstitial-all"];
		this.mPlacementId_interstitial_image = this.environment["social.top-on.interstitial-image"];
		this.mPlacementId_native_all = this.environment["social.top-on.native-all"];
		this.mPlacementId_banner_all = this.environment["social.top-on.banner-all"];
		// Hands DelayInit to AsyncTaskUtils with a 2f argument instead of calling it directly from
		// the constructor-time hook.
		AsyncTaskUtils.Invoke(this.DelayInit, 2f);
	}

	private void DelayInit()
	{
		// On other platforms, such as the editor, nothing is initialized or loaded. The show
		// methods then take their non-device branches.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The SDK must be initialized before consent info is added and before any load is
			// requested.
			ATManager.loadToolsPlugins();
			this.InitSDK();
			this.ShowGDPRAuth();
			this.LoadVideo();
			// _curInterstitial is set to the same placement that is loaded here. Because of this,
			// the first ShowInterstitialAd sees no placement change and does not start a redundant
			// load.
			this._curInterstitial = this.mPlacementId_interstitial_all;
			this.LoadInterstitialAd(this.mPlacementId_interstitial_all);
			// Banner and native loads are deferred again with the same 2f argument, so they start
			// after the rewarded and interstitial requests.
			AsyncTaskUtils.Invoke(this.loadBannerAd, 2f);
			AsyncTaskUtils.Invoke(this.LoadNativeAd, 2f);
		}
	}

	private void InitSDK()
	{
		// Repeats the platform guard from DelayInit, so a direct call on another platform does
		// nothing.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UnityEngine.Debug.Log("[Ad] Developer Version of the runtime: " + Application.unityVersion);
			UnityEngine.Debug.Log("[Ad] Developer init sdk");
			UnityEngine.Debug.Log("[Ad] Developer Screen size : {" + Screen.width + ", " + Screen.height + "}");
			// The channel, the custom map and the debug logging are configured before initSDK is
			// called with the configured app id and key.
			ATSDKAPI.setChannel("unity3d_test_channel");
			ATSDKAPI.initCustomMap(new Dictionary<string, string>
			{
				{
					"unity3d_data",
					"test_data"
				}
			});
			ATSDKAPI.setLogDebug(true);
			ATSDKAPI.initSDK(this._anyThinkAdsAppId, this._anyThinkAdsAppKey, new SdkInitListener());
		}
	}

	private void ShowGDPRAuth()
	{
		UnityEngine.Debug.Log("[Ad] Developer showGDPRAuth");
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			this.AddNetworkGDPR();
		}
	}

	/// <summary>
	/// Each addNetworkGDPRInfo call gets its own new dictionary, so keys set for one integer id
	/// never carry over to the next. The key spellings and values are passed exactly as written.
	/// </summary>
	private void AddNetworkGDPR()
	{
		UnityEngine.Debug.Log("[Ad] Developer addNetworkGDPR");
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("ConsentStaus", "true");
		ATSDKAPI.addNetworkGDPRInfo(2, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("GDPRAvailable", "true");
		dictionary.Add("GDPRScope", "1");
		ATSDKAPI.addNetworkGDPRInfo(3, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("ConsentString", "");
		dictionary.Add("GDPRScope", "true");
		ATSDKAPI.addNetworkGDPRInfo(4, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("HasUserConstent", "true");
		ATSDKAPI.addNetworkGDPRInfo(5, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("GDPRAvailable", "1");
		ATSDKAPI.addNetworkGDPRInfo(6, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("Consent", "true");
		ATSDKAPI.addNetworkGDPRInfo(7, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("restrictData", "true");
		ATSDKAPI.addNetworkGDPRInfo(9, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("userConsent", "1");
		dictionary.Add("subjectGDPR", "true");
		ATSDKAPI.addNetworkGDPRInfo(10, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("Consent", "true");
		ATSDKAPI.addNetworkGDPRInfo(11, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("GDPRConsent", "true");
		ATSDKAPI.addNetworkGDPRInfo(12, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("Consent", "true");
		ATSDKAPI.addNetworkGDPRInfo(13, dictionary);
		dictionary = new Dictionary<string, object>();
		dictionary.Add("GDPRConstentString", "1");
		dictionary.Add("GDPRRequired", "true");
		ATSDKAPI.addNetworkGDPRInfo(14, dictionary);
	}

	/// <summary>
	/// Builds a map from integer ids, written as strings (2.ToString() gives "2"), to
	/// MiniJSON-serialized settings. Most ids get an empty object serialized as "{}". Only ids 13,
	/// 14 and 15 carry values. The result is applied once to the rewarded placement in LoadVideo.
	/// </summary>
	private Dictionary<string, object> AddSetting()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
		dictionary.Add(2.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary2));
		Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
		dictionary.Add(6.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary3));
		Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
		dictionary.Add(5.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary4));
		Dictionary<string, object> dictionary5 = new Dictionary<string, object>();
		dictionary.Add(4.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary5));
		Dictionary<string, object> dictionary6 = new Dictionary<string, object>();
		dictionary.Add(3.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary6));
		Dictionary<string, object> dictionary7 = new Dictionary<string, object>();
		dictionary.Add(7.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary7));
		Dictionary<string, object> dictionary8 = new Dictionary<string, object>();
		dictionary.Add(9.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary8));
		Dictionary<string, object> dictionary9 = new Dictionary<string, object>();
		dictionary.Add(10.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary9));
		Dictionary<string, object> dictionary10 = new Dictionary<string, object>();
		dictionary.Add(11.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary10));
		Dictionary<string, object> dictionary11 = new Dictionary<string, object>();
		dictionary.Add(12.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary11));
		Dictionary<string, object> dictionary12 = new Dictionary<string, object>();
		// These keys and values are passed to the SDK as written. Their meaning is decided by the
		// SDK, not by this class.
		dictionary12.Add("orientation", 1);
		dictionary12.Add("isSoundEnable", true);
		dictionary12.Add("isBackButtonImmediatelyEnable", false);
		dictionary.Add(13.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary12));
		Dictionary<string, object> dictionary13 = new Dictionary<string, object>();
		dictionary13.Add("enableConfirmationDialog", false);
		dictionary13.Add("enableResultsDialog", false);
		dictionary.Add(14.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary13));
		Dictionary<string, object> dictionary14 = new Dictionary<string, object>();
		dictionary14.Add("requirePermission", true);
		dictionary14.Add("orientation", 1);
		dictionary14.Add("supportDeepLink", true);
		dictionary14.Add("rewardName", "金币");
		dictionary14.Add("rewardCount", 1);
		dictionary.Add(15.ToString(), AnyThinkAds.ThirdParty.MiniJSON.Json.Serialize(dictionary14));
		return dictionary;
	}

	/// <summary>
	/// The first call creates and registers the listener and applies AddSetting to the rewarded
	/// placement. Every call then requests a load and stamps _loadRewardVideoTime.
	/// onRewardedVideoAdPlayClosed also calls this method to preload the next video.
	/// </summary>
	public void LoadVideo()
	{
		if (this._rewardedVideoListener == null)
		{
			this._rewardedVideoListener = new RewardedVideoListener(this);
			UnityEngine.Debug.Log("[TopOnAd.RV] Developer init video....unitId:" + this.mPlacementId_rewardVideo_all);
			ATRewardedVideo.Instance.setListener(this._rewardedVideoListener);
			ATRewardedVideo.Instance.addsetting(this.mPlacementId_rewardVideo_all, this.AddSetting());
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("age", "22");
		dictionary.Add("sex", "lady");
		dictionary.Add("rv", "1");
		UnityEngine.Debug.LogFormat("[TopOnAd.RV] LoadVideo.");
		ATRewardedVideo.Instance.loadVideoAd(this.mPlacementId_rewardVideo_all, dictionary);
		// The stamp is taken after the request is issued, so the throttle counts from the latest
		// request, not from the latest successful load.
		this._loadRewardVideoTime = Time.time;
	}

	/// <summary>
	/// Reloads only when no ad is ready and more than _checkReloadRewardVideoTime seconds have
	/// passed since the last request. Example with a load at t=10: a check at t=25 gives 15, which
	/// is not over 30, so nothing happens. A check at t=45 gives 35, so LoadVideo runs again.
	/// </summary>
	private void ReloadVideoIfNecessary()
	{
		if (this.IsVideoReady())
		{
			return;
		}
		if (Time.time - this._loadRewardVideoTime > this._checkReloadRewardVideoTime)
		{
			this.LoadVideo();
		}
	}

	public void ShowRewarded(object adsEventSource, VoidCallback onSuccess)
	{
		this.ShowVideo(adsEventSource, onSuccess);
	}

	/// <summary>
	/// The context is registered before anything else, so a later onReward callback can find
	/// onSuccess. On a device with no ready ad, the request ends after a possible reload: nothing
	/// is shown, onSuccess is not called now, and the stored context stays until the next show of
	/// this type replaces it.
	/// </summary>
	public void ShowVideo(object adsEventSource, VoidCallback onSuccess)
	{
		Debug.Log("测试————————————————————————————激励播放");
		this.AddAdContext(adsEventSource, AdsShowType.RewardedVideo, onSuccess);
		if (this.IsRealPhonePlatform())
		{
			if (!this.IsVideoReady())
			{
				this.ReloadVideoIfNecessary();
				return;
			}
			UnityEngine.Debug.Log("[TopOnAd.RV] Developer show video....");
			ATRewardedVideo.Instance.showAd(this.mPlacementId_rewardVideo_all);
			return;
		}
		else
		{
			// Off-device, OnAdReward runs at once, which calls onSuccess and dispatches Rewarded
			// without showing anything.
			this.OnAdReward(AdsShowType.RewardedVideo);
		}
	}

	private bool IsRealPhonePlatform()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public bool IsRewardedReady()
	{
		return this.IsVideoReady();
	}

	public bool IsVideoReady()
	{
		bool isReady = ATRewardedVideo.Instance.hasAdReady(this.mPlacementId_rewardVideo_all);
		UnityEngine.Debug.LogFormat("[TopOnAd.RV] IsVideoReady ....{0}", isReady);
		return isReady;
	}

	/// <summary>
	/// Checks _curInterstitial, which is empty until DelayInit assigns it, so before that point the
	/// readiness check is made with an empty placement.
	/// </summary>
	public bool IsInterstitialReady()
	{
		return ATInterstitialAd.Instance.hasInterstitialAdReady(this._curInterstitial);
	}

	/// <summary>
	/// The argument is a placement id. onInterstitialAdClose also calls this method with the SDK's
	/// unitId to preload the next ad. The listener is registered only on the first call.
	/// </summary>
	public void LoadInterstitialAd(string unityid)
	{
		if (this._interstitialAdListener == null)
		{
			this._interstitialAdListener = new InterstitialAdListener(this);
			ATInterstitialAd.Instance.setListener(this._interstitialAdListener);
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("age", "22");
		dictionary.Add("sex", "lady");
		dictionary.Add("interstitial", "3");
		UnityEngine.Debug.LogFormat("[TopOnAd.IA] loadInterstitialAd.");
		ATInterstitialAd.Instance.loadInterstitialAd(unityid, dictionary);
	}

	/// <summary>
	/// There are three device paths. If the chosen placement differs from _curInterstitial, the
	/// method switches to it and starts a load. If an ad is ready, it is shown now. Otherwise a
	/// load is started. Both load paths arm _isShowInterstitial, so the ad appears later from
	/// onInterstitialAdLoad. With useImagePlacement false, the "all" placement is chosen.
	/// </summary>
	public void ShowInterstitialAd(object adsEventSource, VoidCallback onSuccess)
	{
		bool useImagePlacement = false;
		Debug.Log("[TopOnAd.Interstitial] 测试————————————————————————————插屏播放");
		this.AddAdContext(adsEventSource, AdsShowType.InterstitialAd, onSuccess);
		if (this.IsRealPhonePlatform())
		{
			UnityEngine.Debug.LogFormat("[TopOnAd.IA] showInterstitialAd.");
			// The flag is cleared first so that only the two load paths below arm auto-show. The
			// ready path shows directly.
			this._isShowInterstitial = false;
			string placementId = "";
			if (useImagePlacement)
			{
				placementId = this.mPlacementId_interstitial_image;
			}
			else
			{
				placementId = this.mPlacementId_interstitial_all;
			}
			if (this._curInterstitial != placementId)
			{
				this._curInterstitial = placementId;
				this._isShowInterstitial = true;
				this.LoadInterstitialAd(this._curInterstitial);
				return;
			}
			if (ATInterstitialAd.Instance.hasInterstitialAdReady(this._curInterstitial))
			{
				ATInterstitialAd.Instance.showInterstitialAd(this._curInterstitial);
				return;
			}
			this._isShowInterstitial = true;
			this.LoadInterstitialAd(this._curInterstitial);
			return;
		}
		else
		{
			// Interstitials reuse OnAdReward. Off-device, onSuccess fires immediately. On a
			// device, it fires from onInterstitialAdClose.
			this.OnAdReward(AdsShowType.InterstitialAd);
		}
	}

	/// <summary>
	/// The local extras are set on the native placement before every load. Their keys and values
	/// are passed as written. The listener is registered only once.
	/// </summary>
	private void LoadNativeAd()
	{
		UnityEngine.Debug.Log("[TopOnAd.Native] Developer load native, unit id = " + this.mPlacementId_native_all);
		if (this._nativeAdListener == null)
		{
			this._nativeAdListener = new NativeAdListener(this);
			ATNativeAd.Instance.setListener(this._nativeAdListener);
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("gdtadtype", "3");
		dictionary.Add("gdtad_width", "-1");
		dictionary.Add("gdtad_height", "-1");
		dictionary.Add("tt_image_wdith", "690");
		dictionary.Add("tt_image_height", "388");
		ATNativeAd.Instance.setLocalExtra(this.mPlacementId_native_all, dictionary);
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("age", "22");
		dictionary2.Add("sex", "lady");
		dictionary2.Add("native", "0");
		ATNativeAd.Instance.loadNativeAd(this.mPlacementId_native_all, dictionary2);
	}

	/// <summary>
	/// The context has no success callback, because native ads only produce events. If no ad is
	/// ready, a load starts and nothing is shown, so the caller must call again later. Off-device,
	/// only the context is recorded.
	/// </summary>
	public void ShowNativeAd(object adsEventSource, Rect nativeAdRect)
	{
		Debug.Log("[TopOnAd.Native] 测试————————————————————————————源生播放");
		this.AddAdContext(adsEventSource, AdsShowType.NativeAd, null);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (ATNativeAd.Instance.hasAdReady(this.mPlacementId_native_all))
			{
				UnityEngine.Debug.Log("Developer renderAdToScene--->");
				this.ShowATNativeAdView(nativeAdRect);
				return;
			}
			this.LoadNativeAd();
		}
	}

	/// <summary>
	/// Converts the rect to ints by truncation (for example, x 10.7 becomes 10) and lays out each
	/// native element. The parent fills the rect. The logo and icon get zero size. The CTA button
	/// is 450x100, centred horizontally and placed 245 above the bottom. Example with a rect of
	/// 1080x1000: buttonX = (1080-450)/2 = 315 and buttonY = 755, and the description sits at y =
	/// 645.
	/// </summary>
	private void ShowATNativeAdView(Rect nativeAdRect)
	{
		UnityEngine.Debug.Log("[TopOnAd.Native] Developer show native....");
		int rectX = (int)nativeAdRect.x;
		int rectY = (int)nativeAdRect.y;
		int rectWidth = (int)nativeAdRect.width;
		int rectHeight = (int)nativeAdRect.height;
		ATNativeConfig atnativeConfig = new ATNativeConfig();
		string backgroundColor = "#00000000";
		string textColor = "#ffffff";
		int x = rectX;
		int y = rectY;
		int width = rectWidth;
		int height = rectHeight;
		int horizontalAlign = 17;
		atnativeConfig.parentProperty = new ATNativeItemProperty(x, y, width, height, backgroundColor, textColor, horizontalAlign, true);
		x = 0;
		y = 0;
		width = 0;
		height = 0;
		horizontalAlign = 17;
		atnativeConfig.adLogoProperty = new ATNativeItemProperty(x, y, width, height, backgroundColor, textColor, horizontalAlign, false);
		x = 0;
		y = 0;
		width = 0;
		height = 0;
		horizontalAlign = 17;
		atnativeConfig.appIconProperty = new ATNativeItemProperty(x, y, width, height, backgroundColor, textColor, horizontalAlign, false);
		int buttonX = 0;
		int buttonY = rectHeight - 245;
		int buttonWidth = 450;
		int buttonHeight = 100;
		int buttonAlign = 17;
		buttonX = (rectWidth - buttonWidth) / 2;
		atnativeConfig.ctaButtonProperty = new ATNativeItemProperty(buttonX, buttonY, buttonWidth, buttonHeight, "#E5A63D", "#ffffff", buttonAlign, false);
		x = 0;
		y = rectHeight - 355;
		width = rectWidth;
		height = 50;
		horizontalAlign = 12;
		atnativeConfig.descProperty = new ATNativeItemProperty(x, y, width, height, backgroundColor, "#777777", horizontalAlign, false);
		// Only the main image's top offset depends on screen height: 45 at 1334 pixels or less, 65
		// above that. Its height is 395 scaled, so a scaleFactor of 1.5 gives (int)592.5 = 592.
		if (Screen.height <= 1334)
		{
			x = 0;
			y = 45;
			width = rectWidth;
			height = (int)(395f * ScreenManager.Instance.scaleFactor);
			horizontalAlign = 17;
		}
		else
		{
			x = 0;
			y = 65;
			width = rectWidth;
			height = (int)(395f * ScreenManager.Instance.scaleFactor);
			horizontalAlign = 17;
		}
		atnativeConfig.mainImageProperty = new ATNativeItemProperty(x, y, width, height, "#ffffff", "#000000", horizontalAlign, false);
		x = 0;
		y = 0;
		width = rectWidth;
		height = 50;
		horizontalAlign = 12;
		atnativeConfig.titleProperty = new ATNativeItemProperty(x, y, width, height, backgroundColor, "#FFDC00", horizontalAlign, false);
		ATNativeAdView atnativeAdView = new ATNativeAdView(atnativeConfig);
		// The view is stored on ATManager so that CleanNativeAdView can pass the same instance to
		// cleanAdView. A second show overwrites it, and only the latest view is then cleaned.
		ATManager.anyThinkNativeAdView = atnativeAdView;
		ATNativeAd.Instance.renderAdToScene(this.mPlacementId_native_all, atnativeAdView);
	}

	public void CloseNativeAd()
	{
		this.CleanNativeAdView();
	}

	private void CleanNativeAdView()
	{
		Debug.Log("[TopOnAd.Native] 测试————————————————————————————源生关闭");
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UnityEngine.Debug.Log("[TopOnAd.NAD] CleanNativeAdView.");
			ATNativeAd.Instance.cleanAdView(this.mPlacementId_native_all, ATManager.anyThinkNativeAdView);
		}
	}

	public bool IsNativeAdReady()
	{
		bool isReady = ATNativeAd.Instance.hasAdReady(this.mPlacementId_native_all);
		UnityEngine.Debug.LogFormat("[TopOnAd.NAD] IsNativeAdReady:{0}", isReady);
		return isReady;
	}

	/// <summary>
	/// Clears any current banner, then loads a new one. The width is Screen.width minus 100 when
	/// the screen is 1080 or narrower, and 1080 otherwise, so the initial 640 is always
	/// overwritten. The height keeps a 640:100 ratio with integer division. Example: a 720-wide
	/// screen gives 620 x 96 (96.875 truncated), and a 1440-wide screen gives 1080 x 168.
	/// BannerCallback.onAdLoad shows the banner as soon as it loads.
	/// </summary>
	public void loadBannerAd()
	{
		this.removeBannerAd();
		if (this.bannerCallback == null)
		{
			this.bannerCallback = new BannerCallback(this);
			ATBannerAd.Instance.setListener(this.bannerCallback);
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("age", "22");
		dictionary.Add("sex", "lady");
		dictionary.Add("banner", "2");
		int bannerWidth = 640;
		if (Screen.width <= 1080)
		{
			bannerWidth = Screen.width - 100;
		}
		else
		{
			bannerWidth = 1080;
		}
		int bannerHeight = bannerWidth * 100 / 640;
		ATSize value = new ATSize(bannerWidth, bannerHeight, true);
		dictionary.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSizeStruct, value);
		ATBannerAd.Instance.loadBannerAd(this.mPlacementId_banner_all, dictionary);
	}

	public void ShowBannerAd(Rect bannerAdRect)
	{
		throw new Exception("not impl.");
	}

	/// <summary>
	/// Called from BannerCallback.onAdLoad. It places the banner at the rect from AdsUtils, with
	/// its floats truncated to ints for ATRect.
	/// </summary>
	public void ShowBannerAd()
	{
		Rect bannerAdRect = AdsUtils.GetBannerAdRect();
		ATRect adRect = new ATRect((int)bannerAdRect.x, (int)bannerAdRect.y, (int)bannerAdRect.width, (int)bannerAdRect.height, true);
		ATBannerAd.Instance.showBannerAd(this.mPlacementId_banner_all, adRect);
	}

	/// <summary>
	/// Unlike hideBannerAd, this discards the loaded banner, so showing it again needs a new
	/// loadBannerAd.
	/// </summary>
	public void removeBannerAd()
	{
		ATBannerAd.Instance.cleanBannerAd(this.mPlacementId_banner_all);
	}

	/// <summary>
	/// Hides the banner but keeps it loaded, so reshowBannerAd can show it again without a rect and
	/// without reloading.
	/// </summary>
	public void hideBannerAd()
	{
		Debug.Log("测试————————————————————————————banner关闭");
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ATBannerAd.Instance.hideBannerAd(this.mPlacementId_banner_all);
		}
	}

	public void reshowBannerAd()
	{
		Debug.Log("测试————————————————————————————banner播放");
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ATBannerAd.Instance.showBannerAd(this.mPlacementId_banner_all);
		}
	}

	/// <summary>
	/// There is one context per show type, and a new call replaces the old one. This resets the
	/// click, reward and close counters for that type. onSuccess is wrapped in a null-checking
	/// delegate, so Callback is never null even when no onSuccess is given.
	/// </summary>
	private AdContext AddAdContext(object adsEventSource, AdsShowType showType, VoidCallback onSuccess = null)
	{
		AdContext adContext = new AdContext(adsEventSource, showType, delegate
		{
			if (onSuccess != null)
			{
				onSuccess();
			}
		});
		this._adContextMap[showType] = adContext;
		return adContext;
	}

	/// <summary>
	/// Returns null when no show of that type has been requested. AddAdContext is only called for
	/// RewardedVideo, InterstitialAd and NativeAd, so banner callbacks find no context and dispatch
	/// nothing.
	/// </summary>
	private AdContext GetAdContext(AdsShowType showType)
	{
		if (this._adContextMap.ContainsKey(showType))
		{
			return this._adContextMap[showType];
		}
		return null;
	}

	/// <summary>
	/// Unlike the other handlers, this one keeps no counter and also requires a non-null event
	/// source. It dispatches Shown on every call. For native ads, both onAdImpressed and
	/// onAdVideoStart call it, so Shown can be dispatched twice for one ad.
	/// </summary>
	private void OnAdShown(AdsShowType showType)
	{
		AdContext adContext = this.GetAdContext(showType);
		if (adContext != null && adContext.AdsEventSource != null)
		{
			StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Shown));
		}
	}

	/// <summary>
	/// Only the first reward for a context runs the callback and dispatches Rewarded. Example: if
	/// onReward fires twice, onSuccess runs once and RewardTimes ends at 2. The next show of that
	/// type creates a new context, which starts again from zero.
	/// </summary>
	private void OnAdReward(AdsShowType showType)
	{
		AdContext adContext = this.GetAdContext(showType);
		if (adContext != null)
		{
			if (adContext.RewardTimes == 0)
			{
				if (adContext.Callback != null)
				{
					adContext.Callback();
				}
				StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Rewarded));
			}
			adContext.RewardTimes++;
		}
	}

	/// <summary>
	/// Dispatches Clicked only on the first click for the current context. Repeat clicks only
	/// increase ClickTimes.
	/// </summary>
	private void OnAdClicked(AdsShowType showType)
	{
		AdContext adContext = this.GetAdContext(showType);
		if (adContext != null)
		{
			if (adContext.ClickTimes == 0)
			{
				StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Clicked));
			}
			adContext.ClickTimes++;
		}
	}

	/// <summary>
	/// Dispatches Closed only on the first close for the current context.
	/// </summary>
	private void OnAdClosed(AdsShowType showType)
	{
		AdContext adContext = this.GetAdContext(showType);
		if (adContext != null)
		{
			if (adContext.CloseTimes == 0)
			{
				StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Closed));
			}
			adContext.CloseTimes++;
		}
	}

	private string mPlacementId_rewardVideo_all = "YOUR_REWARD_VIDEO_PLACEMENT_ID";

	private string mPlacementId_interstitial_all = "YOUR_INTERSTITIAL_PLACEMENT_ID";

	private string mPlacementId_interstitial_image = "YOUR_INTERSTITIAL_IMAGE_PLACEMENT_ID";

	private string mPlacementId_native_all = "YOUR_NATIVE_PLACEMENT_ID";

	private string mPlacementId_banner_all = "YOUR_BANNER_PLACEMENT_ID";

	private string _anyThinkAdsAppId = "YOUR_TOPON_APP_ID";

	private string _anyThinkAdsAppKey = "YOUR_TOPON_APP_KEY";

	/// <summary>
	/// Measured in Time.time units, which are seconds. This is the minimum gap between rewarded
	/// reload requests made by ReloadVideoIfNecessary.
	/// </summary>
	private float _checkReloadRewardVideoTime = 30f;

	private readonly IDictionary<AdsShowType, AdContext> _adContextMap = new Dictionary<AdsShowType, AdContext>();

	/// <summary>
	/// Tracks the interstitial placement that was last loaded. ShowInterstitialAd compares against
	/// it to decide whether it must switch placements.
	/// </summary>
	private string _curInterstitial = "";

	/// <summary>
	/// Only logs the result. The loads issued in DelayInit do not wait for it or depend on it.
	/// </summary>
	private class SdkInitListener : ATSDKInitListener
	{
		public void initSuccess()
		{
			UnityEngine.Debug.Log("[TopOnAd.InitListener] Developer callback SDK initSuccess");
		}

		public void initFail(string msg)
		{
			UnityEngine.Debug.Log("[TopOnAd.InitListener] Developer callback SDK initFail:" + msg);
		}
	}

	/// <summary>
	/// Keeps a reference to the manager so it can reach the manager's private handlers and the
	/// _isShowInterstitial flag, which a nested class is allowed to do.
	/// </summary>
	private class InterstitialAdListener : ATInterstitialAdListener
	{
		public InterstitialAdListener(ToponAdManager adManager)
		{
			this._adManager = adManager;
		}

		public void onInterstitialAdClick(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener] callback onInterstitialAdClick :" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdClicked(AdsShowType.InterstitialAd);
			}
		}

		public void onInterstitialAdClose(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdClose :" + unitId);
			// Reloads the same unit for the next show before reporting the close as a reward. On a
			// device, this is the point where an interstitial's onSuccess runs.
			this._adManager.LoadInterstitialAd(unitId);
			this._adManager.OnAdReward(AdsShowType.InterstitialAd);
		}

		public void onInterstitialAdEndPlayingVideo(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdEndPlayingVideo :" + unitId);
		}

		public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdFailedToPlayVideo :" + unitId + "--code:" + code + "--msg:" + message);
		}

		public void onInterstitialAdLoad(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdLoad :" + unitId);
			// Shows the ad only if a show request armed the flag. The flag is cleared on every
			// load, so the preload started after a close does not pop up on its own.
			if (this._adManager._isShowInterstitial)
			{
				ATInterstitialAd.Instance.showInterstitialAd(unitId);
			}
			this._adManager._isShowInterstitial = false;
		}

		public void onInterstitialAdLoadFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdLoadFail :" + unitId + "--code:" + code + "--msg:" + message);
		}

		public void onInterstitialAdShow(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdShow :" + unitId);
		}

		public void onInterstitialAdStartPlayingVideo(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.IAListener]  onInterstitialAdStartPlayingVideo :" + unitId);
		}

		public void onInterstitialAdFailedToShow(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onInterstitialAdFailedToShow :" + unitId);
		}

		private readonly ToponAdManager _adManager;
	}

	private class RewardedVideoListener : ATRewardedVideoListener
	{
		public RewardedVideoListener(ToponAdManager adManager)
		{
			this._adManager = adManager;
		}

		public void onRewardedVideoAdLoaded(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdLoaded------");
		}

		public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdLoadFail------:code" + code + "--message:" + message);
		}

		public void onRewardedVideoAdPlayStart(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdPlayStart------");
			if (this._adManager != null)
			{
				this._adManager.OnAdShown(AdsShowType.RewardedVideo);
			}
		}

		public void onRewardedVideoAdPlayEnd(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdPlayEnd------");
		}

		public void onRewardedVideoAdPlayFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdPlayFail------code:" + code + "---message:" + message);
		}

		/// <summary>
		/// Preloads the next video whether or not isReward is true. The reward itself is delivered
		/// only through onReward, not through this flag.
		/// </summary>
		public void onRewardedVideoAdPlayClosed(string unitId, bool isReward)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardedVideoAdPlayClosed------isReward:" + isReward.ToString());
			this._adManager.LoadVideo();
			if (this._adManager != null)
			{
				this._adManager.OnAdClosed(AdsShowType.RewardedVideo);
			}
		}

		public void onRewardedVideoAdPlayClicked(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.RVListener] onRewardVideoAdPlayClicked------");
			if (this._adManager != null)
			{
				this._adManager.OnAdClicked(AdsShowType.RewardedVideo);
			}
		}

		public void onReward(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.RewardedVideoCallback] onReward------");
			if (this._adManager != null)
			{
				this._adManager.OnAdReward(AdsShowType.RewardedVideo);
			}
		}

		private readonly ToponAdManager _adManager;
	}

	/// <summary>
	/// Impressions and video starts report Shown and immediately start a load for the next native
	/// ad. The end of a video is reported as Closed.
	/// </summary>
	private class NativeAdListener : ATNativeAdListener
	{
		public NativeAdListener(ToponAdManager adManager)
		{
			this._adManager = adManager;
		}

		public void onAdLoaded(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdLoaded------:" + unitId);
		}

		public void onAdLoadFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdLoadFail------:" + unitId + "--code:" + code + "--msg:" + message);
		}

		public void onAdImpressed(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdImpressed------:" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdShown(AdsShowType.NativeAd);
				this._adManager.LoadNativeAd();
			}
		}

		public void onAdClicked(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdClicked------:" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdClicked(AdsShowType.NativeAd);
			}
		}

		public void onAdVideoStart(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdVideoStart------:" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdShown(AdsShowType.NativeAd);
				this._adManager.LoadNativeAd();
			}
		}

		public void onAdVideoEnd(string unitId)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdVideoEnd------:" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdClosed(AdsShowType.NativeAd);
			}
		}

		public void onAdVideoProgress(string unitId, int progress)
		{
			UnityEngine.Debug.Log("[TopOnAd.NADListener] onAdVideoProgress------:" + unitId);
		}

		private readonly ToponAdManager _adManager;
	}

	/// <summary>
	/// A load shows the banner at once through ShowBannerAd. A click reloads the banner, which
	/// removes the current one first.
	/// </summary>
	private class BannerCallback : ATBannerAdListener
	{
		public BannerCallback(ToponAdManager adManager)
		{
			this._adManager = adManager;
		}

		public void onAdAutoRefresh(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onAdAutoRefresh :" + unitId);
		}

		public void onAdAutoRefreshFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("Developer callback onAdAutoRefreshFail : " + unitId + "--code:" + code + "--msg:" + message);
		}

		public void onAdClick(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onAdClick :" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdClicked(AdsShowType.BannerAd);
				// loadBannerAd removes the clicked banner and requests a new one, which onAdLoad
				// then shows.
				this._adManager.loadBannerAd();
			}
		}

		public void onAdClose(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onAdClose :" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdClosed(AdsShowType.BannerAd);
			}
		}

		public void onAdImpress(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onAdImpress :" + unitId);
			if (this._adManager != null)
			{
				this._adManager.OnAdShown(AdsShowType.BannerAd);
			}
		}

		public void onAdLoad(string unitId)
		{
			UnityEngine.Debug.Log("Developer callback onAdLoad :" + unitId);
			if (this._adManager != null)
			{
				this._adManager.ShowBannerAd();
			}
		}

		public void onAdLoadFail(string unitId, string code, string message)
		{
			UnityEngine.Debug.Log("Developer callback onAdLoadFail : : " + unitId + "--code:" + code + "--msg:" + message);
		}

		public void onAdCloseButtonTapped(string unitId)
		{
			UnityEngine.Debug.Log("onAdCloseButtonTapped : : " + unitId);
		}

		private readonly ToponAdManager _adManager;
	}

	/// <summary>
	/// Holds the event source, the type and the success callback for the latest show request of one
	/// ad type. The counters start at 0, which is what lets each event kind dispatch only once per
	/// request.
	/// </summary>
	private class AdContext
	{
		public AdContext(object adsEventSource, AdsShowType showType, Action callback)
		{
			this.AdsEventSource = adsEventSource;
			this.ShowType = showType;
			this.Callback = callback;
		}

		public readonly object AdsEventSource;

		public readonly AdsShowType ShowType;

		public readonly Action Callback;

		public string UnitId;

		public int ClickTimes;

		public int RewardTimes;

		public int CloseTimes;
	}
}
