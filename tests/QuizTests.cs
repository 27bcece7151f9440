/*
 * Drives the music quiz through TestGame opened on the Hall panel, and checks both the printed
 * scene and live state taken from the IoC container: the Player, the MissionManager and the
 * GameOptions. Expected numbers are built from GameOptions fields, not fixed values, so the tests
 * follow whatever the configuration holds. A null save folder starts a fresh player. game.saveDir
 * is kept and passed to a second TestGame to check what survives a restart. The helpers read the
 * current mission's right answer and turn button names and grid cells into commands, so a test is
 * a series of Do calls followed by asserts on Show, Me or the managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The music quiz from its hall (`--panel Hall`): training, death runs, the band book, coins and
/// their recovery, and both games' saves across a restart.
/// </summary>
public class QuizTests
{
    /// <summary>
    /// Resolves from the StrangeIoC container on each call, so after a restart it returns the new
    /// game's instances.
    /// </summary>
    private static T Get<T>() => StrangeIocUtils.GetInstance<T>();

    /// <summary>
    /// Fetched anew on each use, never held, so it follows the current PlayerManager's player.
    /// </summary>
    private static Player Me => Get<PlayerManager>().player;

    /// <summary>Clicks the right option of the question shown, or a wrong one.</summary>
    private static string Answer(TestGame game, bool right)
    {
        var index = Get<MissionManager>().GetMission().question.GetRightAnswerIndex();
        // A wrong answer takes the next option, wrapping after 3: index 3 gives Option0. This
        // relies on there being four options, which training asserts.
        return game.Do("click Mission/Option" + (right ? index : (index + 1) % 4));
    }

    private static string Result(string button) => "click Mission/resultPanel/Buttons/" + button;

    /// <summary>A pointer tap on a band book member: rows stack down from the top, members side by side.</summary>
    private static void Tap(TestGame game, int row, int column)
    {
        // Row 1, column 1 is (540, 1560); row 0, column 2 is (740, 1760).
        var (x, y) = (340 + 200 * column, 1760 - 200 * row);
        game.Do($"down {x} {y}", $"up {x} {y}");
    }

    /// <summary>The state mark each band book member shows ("" for an unlocked one not in use), by definition id.</summary>
    private static Dictionary<int, string> Marks() => UnityEngine.Object.FindObjectsOfType<BandBookMemberItemView>().ToDictionary(
        item => item.data.def.id, item => new[] {item.InUse, item.CanBeUnlocked, item.DoNotUnlock}.FirstOrDefault(m => m.activeSelf)?.name ?? "");

    /// <summary>Wins a death run: every question right up to dpMaxLevel; returns to the hall.</summary>
    private static void WinDeathRun(TestGame game)
    {
        game.Do("click Hall/DeathButton");
        // With dpMaxLevel 10, nine levels are answered then Next, and the tenth is answered and
        // left with Back.
        for (var level = 1; level < Get<GameOptions>().dpMaxLevel; level++)
        {
            Answer(game, true);
            game.Do(Result("NextButton"));
        }
        Answer(game, true);
        game.Do(Result("BackButton"));
    }

    [Fact]
    public void HallShowsThePlayerAndTheBandAndPaysTheAddCoinAd()
    {
        using var game = new TestGame(null, "Hall");
        var options = Get<GameOptions>();
        var hall = game.Show();
        Assert.Contains("MusicToggle [toggle on]", hall);
        // A fresh player is expected to show firstCoin plus one coinRecoveryValue.
        Assert.Contains($"CoinNumberText \"{options.firstCoin + options.coinRecoveryValue}\"", hall);
        Assert.Contains($"DpNumberText \"{options.dpDailyTimes}\"", hall);
        Assert.Contains("CoinTimeText \"00:5", hall);
        Assert.DoesNotContain("FullCoinImage", hall);
        Assert.DoesNotContain("BandCanBeUnlocked", hall);
        Assert.Contains("MemberCharacters <1001>\n    MemberDrum <2001>\n    MemberBass <3001>\n    MemberKeyboard <4001>", hall);

        game.Do("toggle Hall/MusicToggle off");
        Assert.Equal(0f, AudioPlayer.Instance.musicVolume);
        game.Do("toggle Hall/MusicToggle on");
        Assert.Equal(1f, AudioPlayer.Instance.musicVolume);

        var coin = Me.coin;
        game.Do("click Hall/AddCoinButton");
        Assert.Contains($"CoinAdd\n    AddCoinButton [button]\n    AddCoinText\n      Text \"{options.adAddCoin}\"", game.Show());
        game.Do("click CoinAdd/AddCoinButton");
        // The ad does not pay on the click; the coins rise only after the wait.
        Assert.Equal(coin, Me.coin);
        game.Do("wait 1");
        Assert.Contains($"CoinNumberText \"{coin + options.adAddCoin}\"", game.Show());

        // Topping up to coinMax swaps the recovery timer for the full-coin image.
        Get<PlayerManager>().AddCoin(options.coinMax - Me.coin);
        hall = game.Show();
        Assert.Contains("FullCoinImage <FullCoinImage>", hall);
        Assert.DoesNotContain("CoinTimeText", hall);
    }

    [Fact]
    public void TrainingPaysTheRightAnswerAndChargesAnotherTry()
    {
        using var game = new TestGame(null, "Hall");
        var options = Get<GameOptions>();
        game.Do("click Hall/TrainingButton");
        var question = Get<MissionManager>().GetMission().question;
        var shown = game.Show();
        Assert.Contains($"coinText \"{Me.coin}\"", shown);
        Assert.Equal(4, question.options.Length);
        foreach (var option in question.options) Assert.Contains($"[button] <OptionIdleSprite>\n      Text \"{option.name}\"", shown);
        Assert.Contains($"play {question.answerSong.resPath} on MusicSource", game.TakeLog());

        var coin = Me.coin;
        Answer(game, true);
        shown = game.Show();
        Assert.Contains("Buttons\n        NextButton [button]\n        BackButton [button]", shown);
        Assert.Contains("ResultImage <ResultYesImage>", shown);
        // A right training answer pays trainingSuccessCoin at once, before Next is pressed.
        Assert.Equal(coin + options.trainingSuccessCoin, Me.coin);
        game.Do(Result("NextButton"));
        Assert.Contains("missionNumberText \"2\"", game.Show());

        Answer(game, false);
        shown = game.Show();
        Assert.Contains("Buttons\n        AgainButton [button]\n        BackButton [button]", shown);
        Assert.Contains("ResultImage <ResultNoImage>", shown);
        coin = Me.coin;
        game.Do(Result("AgainButton"));
        // Again charges trainingAgainCoin, and the wrong option keeps its "no" sprite.
        Assert.Equal(coin - options.trainingAgainCoin, Me.coin);
        Assert.Contains("<OptionNoSprite>", game.Show());

        // Too few coins for another try: only Add coin shows, and its ad pays and asks again.
        Get<PlayerManager>().CostCoin(Me.coin);
        Answer(game, false);
        shown = game.Show();
        Assert.Contains($"Buttons\n        AddCoinButton [button]\n      MissionNumberText \"2\"\n      AddCoinText\n        Text \"{options.adAddCoin}\"", shown);
        game.Do(Result("AddCoinButton"), "wait 1");
        // The ad's coins land on an empty purse, so the total equals adAddCoin.
        Assert.Equal(options.adAddCoin, Me.coin);
        Assert.Contains("Buttons\n        AgainButton [button]\n        BackButton [button]", game.Show());
    }

    [Fact]
    public void DeathRunPaysForItsRightAnswersOnceAndCostsDpToRenew()
    {
        using var game = new TestGame(null, "Hall");
        var options = Get<GameOptions>();
        var manager = Get<MissionManager>();
        var coin = Me.coin;
        game.Do("click Hall/DeathButton");
        Assert.Contains($"ProgressText \"1 / {options.dpMaxLevel}\"", game.Show());
        Assert.Contains("titleText \"Death\"", game.Show());
        Answer(game, true);
        Assert.Contains("Buttons\n        NextButton [button]\n        BackButton [button]", game.Show());
        game.Do(Result("NextButton"));
        Answer(game, true);
        game.Do(Result("NextButton"));
        Answer(game, false);
        var reward = manager.GetRewardCoin(2);
        // Each of the two right answers paid trainingSuccessCoin. The failed run then adds
        // GetRewardCoin(2), which is 3 with the default options.
        coin += 2 * options.trainingSuccessCoin;
        Assert.Equal(coin + reward, Me.coin);
        var shown = game.Show();
        Assert.Contains("Buttons\n        BackButton [button]\n        NewMissionButton [button]", shown);
        Assert.Contains($"YesQuestionText\n        Text \"2\"\n      PlusCoinText \"+{reward}\"", shown);

        // A harmless mistake: answering the answered question again pays nothing twice.
        Answer(game, true);
        Answer(game, false);
        Assert.Equal(coin + reward, Me.coin);

        game.Do(Result("NewMissionButton"));
        // Starting a new run costs one dp.
        Assert.Equal(options.dpDailyTimes - 1, Me.dp);
        Assert.Contains("missionNumberText \"1\"", game.Show());

        // With no dp left, Add dp uses the supply after an ad and starts a new run.
        Get<PlayerManager>().CostDp(Me.dp);
        Answer(game, false);
        Assert.Contains("Buttons\n        BackButton [button]\n        AddDpButton [button]", game.Show());
        game.Do(Result("AddDpButton"), "wait 1");
        // With no dp, the ad uses one supply instead. Dp stays 0 and the run restarts at level 1,
        // idle.
        Assert.Equal((0, options.dpDailySupplyTimes - 1), (Me.dp, Me.dpSupply));
        Assert.Equal((1, MissionState.Idle), (manager.GetMission().level, manager.GetMission().state));

        // With no supply either, only Back shows; a request for dp gets the toast.
        Answer(game, false);
        // Set directly so no supply is left for the next request.
        Me.dpSupply = 0;
        game.Do(Result("BackButton"), "click Hall/DeathButton");
        shown = game.Show();
        Assert.Contains("Buttons\n        BackButton [button]", shown);
        Assert.Contains("ResultImage <ResultNoDpImage>", shown);
        // The request is sent straight to the context dispatcher, since no button for it shows. It
        // only raises the toast and grants no dp.
        StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.MissionAddDpReq);
        Assert.Equal("剩余补充次数不足", ToastView.Instance.text.text);
        Assert.Equal(0, Me.dp);
    }

    [Fact]
    public void BandBookUnlocksByItsRulesAndKeepsTheMembersAcrossARestart()
    {
        string saveDir;
        using (var game = new TestGame(null, "Hall"))
        {
            saveDir = game.saveDir;
            game.Do("click Hall/BandButton");
            // Ordered by id, the first member of each three is in use and the rest are locked.
            Assert.Equal("InUse DoNotUnlock DoNotUnlock InUse DoNotUnlock DoNotUnlock InUse DoNotUnlock DoNotUnlock InUse DoNotUnlock DoNotUnlock",
                string.Join(" ", Marks().OrderBy(m => m.Key).Select(m => m.Value)));
            Assert.Contains("LockedText \"第5关解锁\"", game.Show());
            game.Do("click Band/closeButton");

            // Training level 5, a won death run, three rewarded ads.
            game.Do("click Hall/TrainingButton");
            // Four right answers with Next reach training level 5, which the LockedText above
            // names.
            for (var level = 1; level < 5; level++)
            {
                Answer(game, true);
                game.Do(Result("NextButton"));
            }
            game.Do("click Mission/closeButton");
            WinDeathRun(game);
            for (var ad = 0; ad < 3; ad++) game.Do("click Hall/AddCoinButton", "click CoinAdd/AddCoinButton", "wait 1");
            Assert.Contains("BandCanBeUnlocked <BandCanBeUnlocked>", game.Show());

            game.Do("click Hall/BandButton");
            var marks = Marks();
            // Members 2 and 5 can now be unlocked, and 3 is unlocked but not in use.
            Assert.Equal(("CanBeUnlocked", "CanBeUnlocked", ""), (marks[2], marks[5], marks[3]));
            Tap(game, 1, 1);
            // Member 5 stays unlockable right after the tap and is in use only after the wait,
            // which also frees 4.
            Assert.Equal("CanBeUnlocked", Marks()[5]);
            game.Do("wait 1");
            Assert.Equal(("", "InUse"), (Marks()[4], Marks()[5]));
            // Member 3 is already unlocked, so tapping it takes effect at once and frees 1.
            Tap(game, 0, 2);
            Assert.Equal(("", "InUse"), (Marks()[1], Marks()[3]));
            game.Do("click Band/closeButton");
            Assert.Contains("MemberCharacters <1003>\n    MemberDrum <2002>", game.Show());
        }

        using (var game = new TestGame(saveDir, "Hall"))
        {
            Assert.Contains("MemberCharacters <1003>\n    MemberDrum <2002>", game.Show());
            game.Do("click Hall/BandButton");
            var marks = Marks();
            // After the restart, the unlocks and the members in use are the same.
            Assert.Equal(("CanBeUnlocked", "", "InUse", "", "InUse"), (marks[2], marks[1], marks[3], marks[4], marks[5]));
        }
    }

    [Fact]
    public void CoinsRecoverWhileRunningUpToTheMax()
    {
        using var game = new TestGame(null, "Hall");
        var options = Get<GameOptions>();
        var coin = Me.coin;
        // Moving the ready time to now makes recovery due on the next update, within the
        // one-second wait.
        Me.coinRecoveryReadyAt = DateTime.Now;
        game.Do("wait 1");
        Assert.Equal(coin + options.coinRecoveryValue, Me.coin);
        // LoadPlayerData reads the stored save, so the recovered coins were saved as well as
        // shown.
        Assert.Equal(Me.coin, Get<PlayerManager>().LoadPlayerData().coin);
        // The next ready time is one coinRecoveryPeriodTime ahead, less up to 2 s already gone.
        Assert.InRange(Me.coinRecoveryReadyAt - DateTime.Now, TimeSpan.FromSeconds(options.coinRecoveryPeriodTime - 2), TimeSpan.FromSeconds(options.coinRecoveryPeriodTime));
        Assert.Contains($"CoinNumberText \"{Me.coin}\"", game.Show());

        Get<PlayerManager>().AddCoin(options.coinMax - Me.coin);
        Me.coinRecoveryReadyAt = DateTime.Now;
        game.Do("wait 1");
        // At coinMax, a due recovery adds nothing past the max.
        Assert.Equal(options.coinMax, Me.coin);
        Assert.Contains("FullCoinImage <FullCoinImage>", game.Show());
    }

    [Fact]
    public void BothGamesKeepTheirProgressAcrossARestart()
    {
        string saveDir;
        using (var game = new TestGame(null, "Hall"))
        {
            saveDir = game.saveDir;
            game.Do("click Hall/TrainingButton");
            Answer(game, true);
            game.Do(Result("NextButton"));
            Answer(game, false);
            game.Do(Result("AgainButton"));
        }

        using (var game = new TestGame(saveDir, "Hall"))
        {
            var options = Get<GameOptions>();
            Assert.Equal(options.firstCoin + options.coinRecoveryValue - options.trainingAgainCoin, Me.coin);
            // One right answer moved training to level 2. The Again after the wrong answer kept
            // that level.
            Assert.Equal(2, Me.GetMission(MissionType.Training).level);
            var drop = Get<Altalix.PlayerManager>().me;
            // The drop game's player starts with the quiz options' firstProp3 and firstProp4.
            Assert.Equal((options.firstProp3, options.firstProp4), (drop.prop3Count, drop.prop4Count));
        }
    }

    [Fact]
    public void RewardsAndCostsFollowTheirRules()
    {
        var manager = new MissionManager {gameOptions = new GameOptions()};
        // With default options: 0 or 1 right answers pay 0, 2 to 4 pay 3, 5 to 14 pay 5, 15 to 19
        // pay 6, and 20 and above pay 10.
        Assert.Equal(new[] {0, 0, 3, 3, 5, 5, 6, 6, 10, 10},
            new[] {0, 1, 2, 4, 5, 14, 15, 19, 20, 99}.Select(manager.GetRewardCoin));
        manager.gameOptions.dpRewards = null;
        // Without a reward table, any count pays 0.
        Assert.Equal(0, manager.GetRewardCoin(20));

        using var game = new TestGame(null, "Hall");
        var players = Get<PlayerManager>();
        var (coin, dp) = (Me.coin, Me.dp);
        // Spending more than held, spending 0 and adding a negative amount are each refused with
        // false; the check below shows coins and dp unchanged.
        Assert.False(players.CostCoin(coin + 1));
        Assert.False(players.CostCoin(0));
        Assert.False(players.AddCoin(-1));
        Assert.False(players.CostDp(dp + 1));
        Assert.Equal((coin, dp), (Me.coin, Me.dp));
        // Spending exactly all the dp is allowed and leaves 0.
        Assert.True(players.CostDp(dp));
        Assert.Equal(0, Me.dp);
    }
}
