/*
 * Creates and drives the analytics integrations after dependency injection. Initialize reads the
 * channel type and the per-SDK settings from the injected environment and starts each SDK whose
 * setting allows it. The Report methods then pass events to whichever optional SDKs exist through
 * null-conditional calls.
 */
using System;
using Mmo;
using UnityEngine;
using System.Collections.Generic;

public class SdkManager {

    private readonly IDictionary<System.Object, SdkLike> _sdkMap =
        new Dictionary<System.Object, SdkLike>();

    private AppChannelType _channelType;

    private TalkingDataSdk _talkingDataSdk;

    private ReYunSdk _reYunSdk;

    private AppLogSdk _appLogSdk;

    private Play800Sdk _play800Sdk;
    
    [Inject]
    public IEnvironment environment { get; set; }

    [PostConstruct]
    public void Initialize() {

        IEnvironment env = environment;

        // The integer property is cast straight to the enum, and this value is only logged here.
        _channelType = (AppChannelType) env.GetProperty<System.Int32>("app-channel-type");

        // talkingdata
        _talkingDataSdk = new TalkingDataSdk();
        _talkingDataSdk.Init(env["social.talking-data.app-key"], env["social.talking-data.channel-id"]);

        // reyun
        int missReportPercent = env.GetProperty<System.Int32>("social.re-yun.miss-report");
        // Random.Range(0, 100) yields 0 to 99. The SDK starts when the percent is 0 or below, or
        // when it does not exceed the draw; a percent of 30 starts it for draws 30 to 99, about
        // 70% of launches. A percent of 100 or more never starts it.
        if (missReportPercent <= 0 || missReportPercent <= UnityEngine.Random.Range(0, 100)) {
            _reYunSdk = new ReYunSdk();
            _reYunSdk.init(env["social.re-yun.app-key"], env["social.re-yun.channel-id"]);
        }

        //olg日志上报
        int state = env.GetProperty<System.Int32>("social.app-log.state");
        // Only a value of exactly 1 enables the SDK. Otherwise the field stays null and later
        // calls skip it.
        if (state == 1)
        {
            _appLogSdk = new AppLogSdk();
            _appLogSdk.onInitSDK(env["social.app-log.aid"],env["social.app-log.channel-id"]);
        }

        int state800 = env.GetProperty<System.Int32>("social.play800.state");
        if (state800 == 1)
        {
            _play800Sdk = new Play800Sdk();
            _play800Sdk.SendActivateLog();
        }

        Debug.Log(String.Format("[SdkManager] Initialize channelType: {0}", _channelType));
    }

    [Deconstruct]
    public void Destroy() {
        // Of the SDKs here, only TalkingData is stopped.
        _talkingDataSdk?.Destroy();
    }

    public void ReportLogin() {
        String id = GameUtils.GetDeviceID();
        _reYunSdk?.login(id);
        _appLogSdk?.onLogin(id);
        _play800Sdk?.SendLoginLog();
        // The device id serves as an anonymous TalkingData account id. This call goes straight to
        // the plugin.
        TalkingDataPlugin.OnLogin(id, TalkingDataAccountType.ANONYMOUS, "user");

        Debug.Log("[Sdk] ReportLogin");
    }

    /// <summary>
    /// Only shown and clicked actions are reported; any other action returns before logging. A
    /// shown ad also sends a purchase-style event with type "ad", the show type as the name, the
    /// action as the id and channel, and a count and amount of 1.
    /// </summary>
    public void ReportAdEvent(AdsEvent data) {

        
        string adtype = ToPlay800AdType(data);
        if (data.ActionType == AdsActionType.Shown)
        {            
            _play800Sdk?.SendAdShow(adtype);

            _appLogSdk?.onEventPurchase("ad", data.ShowType+ "", data.ActionType + "",
                1, data.ActionType + "", 1);
        }
        else if (data.ActionType == AdsActionType.Clicked)
        {
            _play800Sdk?.SendAdClick(adtype);
        }     
        else
        {
            return;
        }

        Debug.Log(String.Format("[Sdk] ReportLogin {0}", data));
    }

    /// <summary>
    /// Flags are checked in the order banner, reward, interstitial, native, and the first true one
    /// wins. When none is true, the reward code is returned.
    /// </summary>
    private string ToPlay800AdType(AdsEvent data)
    {
        string adtype = Play800Sdk.AD_TYPE_REWARD;
        if (data.IsBannerAd)
        {
            adtype = Play800Sdk.AD_TYPE_BANNER;
        }
        else if (data.IsRewardedVideo)
        {
            adtype = Play800Sdk.AD_TYPE_REWARD;
        }
        else if (data.IsInterstitialAd)
        {
            adtype = Play800Sdk.AD_TYPE_INTERSTITIAL;
        }
        else if (data.IsNativeAd)
        {
            adtype = Play800Sdk.AD_TYPE_NATIVE;
        }

        return adtype;
    }
}
