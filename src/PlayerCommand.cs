/*
 * Retained command that handles player-level requests: sending player data, ad-funded coins,
 * showing and hiding the native ad, and red gift notices and give-ups. Rewards are granted only
 * inside rewarded ad callbacks.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class PlayerCommand : EventCommand
{
    [Inject] public PlayerManager playerManager { get; set; }

    [Inject] public AdsServiceLike adsService { get; set; }

    [Inject] public GameOptions gameOptions { get; set; }

    public override void Execute()
    {
        Retain();

        dispatcher.AddListener(NotificationType.PlayerDataLoadReq, OnPlayerDataLoadReq);
        dispatcher.AddListener(NotificationType.PlayerAddCoinReq, OnPlayerAddCoinReq);

        dispatcher.AddListener(RedGift.RedGiftEvents.Notice, OnRedGiftNotice);

        dispatcher.AddListener(RedGift.RedGiftEvents.NativeAdShowReq, OnNativeAdShowReq);
        dispatcher.AddListener(RedGift.RedGiftEvents.NativeAdHideReq, OnNativeAdHideReq);

        dispatcher.AddListener(RedGift.RedGiftEvents.GiveUpReq, OnRedGiftGiveUpReq);

        Debug.Log("[Player] Command Initialized.");
    }

    private void OnPlayerAddCoinReq()
    {
        // Coins are added in the ad callback as gameOptions.adAddCoin, with AddCoinAd as the
        // source.
        adsService.ShowRewarded(EventSource.AddCoinAd, () =>
        {
            playerManager.AddCoin(gameOptions.adAddCoin, EventSource.AddCoinAd);
        });
    }

    private void OnNativeAdShowReq(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        Debug.Log($"[Player] OnNativeAdShowReq. {payload.data}");

        // payload.data must be a boxed Rect giving the native ad area; any other type throws at
        // this cast.
        var pos = (Rect) payload.data;
        adsService.ShowNativeAd(EventSource.Null, pos);
    }

    private void OnNativeAdHideReq()
    {
        Debug.Log($"[Player] OnNativeAdHideReq.");
        adsService.CloseNativeAd();
    }

    private void OnRedGiftNotice(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        Debug.Log($"[Player] OnRedGiftNotice.");
        ToastUtils.ShowToast((string) payload.data);
    }

    private void OnRedGiftGiveUpReq()
    {
        Debug.Log("[Player] OnRedGiftGiveUpReq.");

        // Static counter on Player; with giveUpAdPeriod 3, every third give-up shows an
        // interstitial and resets the count to 0, and a period of 1 or less shows one on every
        // give-up.
        Player.giveUpTimes++;
        if (Player.giveUpTimes >= gameOptions.giveUpAdPeriod)
        {
            Player.giveUpTimes = 0;
            adsService.ShowInterstitialAd(EventSource.RedGiftGiveUp, null);
        }
    }

    // Player Data Load Request Handler
    // Response As PlayerDataLoaded
    private void OnPlayerDataLoadReq()
    {
        Debug.Log($"[Player] OnPlayerDataLoadReq.");

        var player = playerManager.player;
        // Replies by dispatching PlayerDataLoaded with playerManager.player as its data.
        dispatcher.Dispatch(NotificationType.PlayerDataLoaded, player);
    }
}
