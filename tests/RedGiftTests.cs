/*
 * Tests the red-gift feature end to end. Each test builds a Stand, which points the debug settings
 * at a free loopback port and, unless told otherwise, runs the in-process Server there. It then
 * boots a TestGame and polls it with Until until the expected view text, log line or server-side
 * Account state appears. Stand clears the static AccessTokenHolder token and the Player quiz
 * fields, so one test's sign-in or give-up count cannot carry into the next. Merged boots from a
 * saved merge board and drops a block, so a merge sets off the packet flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RedGift;
using RedGiftServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The red gift against the stand-in server (in this process, on a free 127.0.0.1 port), and the
/// TopOn ad service.
/// </summary>
public class RedGiftTests
{
    /// <summary>
    /// The debug settings in the game's Resources point at a free port for the duration, with
    /// more lines if given, and the server listens there unless it is down.
    /// </summary>
    sealed class Stand : IDisposable
    {
        /// <summary>
        /// Kept until Dispose, which disposes it only after the server has stopped.
        /// </summary>
        readonly DropGameTests.Setting setting;
        public readonly Server server;

        public Stand(bool up = true, string more = "")
        {
            // Binding port 0 lets the OS choose a free port. The probe is stopped at once so that
            // the Server, or nothing when down, can use that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            // The service URL comes first and more follows after a newline. For example, more
            // "ads-provider-type=TopOn" makes a second settings line.
            setting = new DropGameTests.Setting($"red-gift.service-url=http://127.0.0.1:{port}/api/messages\n{more}", "debug");
            // A new process holds no token, plays no quiz and has counted no give-ups.
            AccessTokenHolder.accessToken = null;
            Player.playing = false;
            Player.giveUpTimes = 0;
            // With up false, server stays null. Then account would throw, Dispose skips Stop
            // through the null-conditional, and Merged does not wait for a sign-in.
            if (up)
            {
                server = new Server(port);
                server.Start();
            }
        }

        /// <summary>This device's account on the server.</summary>
        public Account account => server.AccountOf(SystemInfo.deviceUniqueIdentifier);

        /// <summary>
        /// The server is stopped before the settings are disposed, and the token from any sign-in
        /// during the test is cleared so the next Stand starts signed out.
        /// </summary>
        public void Dispose()
        {
            server?.Stop();
            setting.Dispose();
            AccessTokenHolder.accessToken = null;
        }
    }

    /// <summary>Runs frames, and lets real time pass, until done holds (10 s at most).</summary>
    static void Until(TestGame game, Func<bool> done)
    {
        // done is checked before any frame, so a condition that already holds returns without
        // sleeping. Otherwise 200 rounds of 50 ms real sleep plus a 0.05 s frame give the 10 s
        // limit, advancing both real and game time.
        var held = done();
        for (var i = 0; i < 200 && !held; i++)
        {
            Thread.Sleep(50);
            game.session.Run(0.05f);
            held = done();
        }
        // Failing here reports the timeout directly instead of at the caller's next assertion.
        Assert.True(held);
    }

    /// <summary>
    /// Being signed in is judged only by the hall's redGiftButton appearing in the shown view tree.
    /// </summary>
    static bool SignedIn(TestGame game) => game.Show().Contains("redGiftButton [button]");

    /// <summary>
    /// Reads the current label text of the ToastView singleton.
    /// </summary>
    static string Toast() => ToastView.Instance.text.text;

    /// <summary>Boots with the merge board saved, waits for the sign-in if the server is up, starts and drops into column 1.</summary>
    static TestGame Merged(Stand stand)
    {
        // Cleared again so that a second Merged on the same Stand signs in afresh instead of
        // keeping the first game's token.
        AccessTokenHolder.accessToken = null;
        var game = new TestGame(DropGameTests.Saved("'level':10", DropGameTests.MergeBoard));
        if (stand.server != null) Until(game, () => SignedIn(game));
        // From the hall, this starts the game, dismisses tap-to-play, presses and releases at x
        // 422 and waits 2.5 s for the drop and merge to settle.
        game.Do("click AltalixHall/startButton", "click AltalixGame/tapToPlayPanel/Button", "down 422 1400", "up 422 1400", "wait 2.5");
        return game;
    }

    [Fact]
    public void SignInAtStartShowsTheBalanceOnTheHallGiftButtonAndTheExchangeIcon()
    {
        using var stand = new Stand();
        // Set before boot, so the first sign-in already carries 12.5, which the view shows with
        // two decimals as 12.50.
        stand.account.balance = 12.5m;
        using var game = new TestGame();
        Until(game, () => SignedIn(game));
        Assert.Contains("redGiftButton [button]\n      Text \"12.50元\"", game.Show());
        // The token stored on the client must be the one the server issued to this device's
        // account.
        Assert.Equal(stand.account.accessToken, AccessTokenHolder.accessToken);
        game.Do("click AltalixHall/startButton");
        Until(game, () => game.Show().Contains("exchangeIcon\n      button [button]\n      balanceText \"12.50元\""));
    }

    [Fact]
    public void AMergeOffersThePacketOpenPaysAfterTheAdAndEachGiveUpPeriodShowsAnInterstitial()
    {
        using var stand = new Stand();
        using (var game = Merged(stand))
        {
            // However many merges the drop sets off, the quest state is asked at most once in 10 s.
            Assert.Single(game.TakeLog().Split('\n'), line => line.Contains("SendMessage redHong_m103002"));
            Until(game, () => game.Show().Contains("acceptView\n      openButton [button]"));
            Assert.DoesNotContain("giveUpButton", game.Show());

            game.Do("click RedGift/acceptView/openButton");
            Assert.Contains("激励广告播放中...", game.Show());
            // Nothing is paid while the rewarded ad plays. Payment lands only after the ad ends,
            // here within wait 1 plus polling.
            Assert.Equal(0m, stand.account.balance);
            game.Do("wait 1");
            Until(game, () => game.Show().Contains("balanceText \"0.30元\""));
            // The shown 0.30 and the server balance both equal Server.PacketAmount.
            Assert.Equal(Server.PacketAmount, stand.account.balance);
        }

        // giveUpAdPeriod is 2: the second give-up shows an interstitial and starts the count again.
        Player.giveUpTimes = 1;
        using (var game = Merged(stand))
        {
            Until(game, () => game.Show().Contains("acceptView"));
            // The give-up button is absent when the popup first opens (checked above), so 2 s pass
            // before it is clicked.
            game.Do("wait 2");
            game.Do("click RedGift/acceptView/giveUpButton");
            Assert.Contains("插屏广告播放中...", game.Show());
            Assert.Equal(0, Player.giveUpTimes);
            // The server records the give-up on its own time, hence the polling. The balance is
            // still the one packet from the first game, because both games share this Stand's
            // account.
            Until(game, () => stand.account.giveUps == 1);
            Assert.Equal(Server.PacketAmount, stand.account.balance);
            Assert.DoesNotContain("acceptView", game.Show());
        }
    }

    [Fact]
    public void WithdrawingAboveTheBalanceSendsNothingAndWithinItIsDeductedAndListed()
    {
        using var stand = new Stand();
        stand.account.balance = 1m;
        using var game = new TestGame();
        Until(game, () => SignedIn(game));
        game.Do("click AltalixHall/redGiftButton");
        Until(game, () => game.Show().Contains("withdrawView\n      balanceText \"1.00元\""));

        // With the amount field empty, the submit is refused with exchange_amount_error.
        game.Do("click RedGift/withdrawView/submitButton");
        Assert.Equal(RedGift.R.strings.exchange_amount_error, Toast());
        // Empties the log so the next DoesNotContain sees only the attempt with 5.
        game.TakeLog();
        game.Do("type RedGift/withdrawView/amountInput 5", "click RedGift/withdrawView/submitButton");
        // 5 exceeds the balance of 1, so it is refused on the client with a toast and no m103004
        // request.
        Assert.Equal("余额不足", Toast());
        Assert.DoesNotContain("SendMessage redHong_m103004", game.TakeLog());

        // 0.4 fits within 1. The server deducts it, 1 - 0.4 = 0.6, and records exactly one order
        // of 0.4, which the history then lists.
        game.Do("type RedGift/withdrawView/amountInput 0.4", "click RedGift/withdrawView/submitButton");
        Until(game, () => game.Show().Contains("historyText \"0.40元\""));
        Assert.Equal(0.6m, stand.account.balance);
        Assert.Equal(0.4m, (decimal) stand.account.orders.Single()["amount"]);
        Assert.Contains("balanceText \"0.60元\"", game.Show());
        Assert.Equal(RedGift.R.strings.exchange_success, Toast());
    }

    [Fact]
    public void WechatButtonRunsTheClientChainAndEndsInTheConnectionInfoOfProvider7()
    {
        using var stand = new Stand();
        // Kept so that a second game can boot with the same PlayerPrefs folder.
        string saveDir;
        using (var game = new TestGame())
        {
            saveDir = game.saveDir;
            Until(game, () => SignedIn(game));
            var dispatcher = StrangeIocUtils.GetContextDispatcher();
            PsSocialUserConnection info = null;
            dispatcher.AddListener(RedGiftEvents.SocialUserConnectionInfo, e => info = (PsSocialUserConnection) e.data);

            game.Do("click AltalixHall/redGiftButton", "click RedGift/withdrawView/wechatButton");
            Until(game, () => info != null);
            // The button label becomes the connected nickname, which here equals the OS user name.
            Assert.Contains($"wechatButton [button]\n        Text \"{Environment.UserName}\"", game.Show());
            var log = game.TakeLog();
            // Each step of the client chain must appear in the log. Their order is not checked.
            foreach (var step in new[] {"[WeChat] SendAuth", "[WeChat] access_token", "[WeChat] userinfo", "SendMessage account_connectSocial"})
                Assert.Contains(step, log);
            Assert.Equal("7", info.providerId);
            Assert.Equal(Environment.UserName, info.nickname);
            // The server stores the connection under provider key "7" with the same providerUserId
            // the client received.
            Assert.Equal(info.providerUserId, (string) stand.account.connections["7"]["providerUserId"]);
        }

        // At the next start the sign-in brings the connection back while the popup is closed.
        AccessTokenHolder.accessToken = null;
        using var again = new TestGame(saveDir);
        Until(again, () => SignedIn(again));
        // Half a second lets the sign-in's connection data reach the popup's state before the
        // popup is opened.
        again.Do("wait 0.5", "click AltalixHall/redGiftButton");
        Assert.Contains($"wechatButton [button]\n        Text \"{Environment.UserName}\"", again.Show());
        Assert.DoesNotContain("[Exception]", again.TakeLog());
    }

    [Fact]
    public void WithTheServerDownTheRequestsFailAreLoggedAndTheDropGameGoesOn()
    {
        using var stand = new Stand(up: false);
        using var game = Merged(stand);
        var log = "";
        // log accumulates across polls because every TakeLog empties the buffer, so warnings
        // logged in earlier rounds are still checked below.
        Until(game, () => (log += game.TakeLog()).Contains("[GameHttpService] redHong_m103002 failed"));
        Assert.Contains("[Warning] [GameHttpService] account_sign_in_social failed", log);
        Assert.Contains("[Warning] [GameHttpService] system_keep_alive failed", log);

        // With every request failing, no red-gift button, accept popup or exchange icon is ever
        // shown.
        var shown = game.Show();
        Assert.DoesNotContain("redGiftButton", shown);
        Assert.DoesNotContain("acceptView", shown);
        Assert.DoesNotContain("exchangeIcon", shown);
        Assert.DoesNotContain("scoreText \"0\"", shown);
        // A further drop still lands, which shows that the game keeps running without the server.
        game.Do("down 422 1400", "up 422 1400", "wait 2.5");
        Assert.Contains("Block at target pos 1,", game.TakeLog());
    }

    [Fact]
    public void WithTopOnTheAdServiceIsToponAdManagerWhichOffDevicePaysAtOnceThoughNoAdIsReady()
    {
        using var stand = new Stand(more: "ads-provider-type=TopOn");
        using var game = Merged(stand);
        // Resolved from the IoC container, so this is the implementation chosen by the
        // ads-provider-type line.
        var ads = StrangeIocUtils.GetInstance<AdsServiceLike>();
        Assert.IsType<ToponAdManager>(ads);
        Assert.False(ads.IsRewardedReady());
        Assert.False(ads.IsInterstitialReady());
        Assert.False(ads.IsNativeAdReady());
        // No rewarded ad is ready, so the packet found after the merge offers no accept popup.
        Until(game, () => game.TakeLog().Contains("[TopOnAd.RV] IsVideoReady ....False"));
        Assert.DoesNotContain("acceptView", game.Show());

        var events = new List<AdsEvent>();
        // Listener added after the merge, so only the two show calls below are recorded.
        StrangeIocUtils.GetContextDispatcher().AddListener(NotificationType.AdsCommonEvent, e => events.Add((AdsEvent) e.data));
        var paid = new List<string>();
        ads.ShowRewarded(EventSource.OpenRedGift, () => paid.Add("rewarded"));
        ads.ShowInterstitialAd(EventSource.RedGiftGiveUp, () => paid.Add("interstitial"));
        ads.ShowNativeAd(EventSource.Null, new Rect(0, 0, 750, 600));
        game.Do("wait 1");

        // Off the phone platforms the calls reach no SDK show: both callbacks run at once.
        Assert.Equal(new[] {"rewarded", "interstitial"}, paid);
        // Events come in call order, and both carry ActionType Rewarded, even the interstitial's.
        Assert.Equal(new[] {AdsShowType.RewardedVideo, AdsShowType.InterstitialAd}, events.Select(e => e.ShowType));
        Assert.All(events, e => Assert.Equal(AdsActionType.Rewarded, e.ActionType));
        var log = game.TakeLog();
        // No SDK show or native render call appears in the log, so both callbacks came from the
        // off-device path.
        Assert.DoesNotContain("[AnyThinkAds] ATRewardedVideo.showAd", log);
        Assert.DoesNotContain("[AnyThinkAds] ATInterstitialAd.showInterstitialAd", log);
        Assert.DoesNotContain("renderAdToScene", log);
    }
}
