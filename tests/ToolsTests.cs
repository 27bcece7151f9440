/*
 * Exercises settings, i18n, debug tools and helper utilities inside a booted TestGame. Some tests
 * open a named panel and drive it with typed gui, click, wait and show commands. Results are read
 * from the view text, the captured log, the IoC dispatcher and container, or component state.
 * Tests that change the shared locale reset it to null in finally, and the delay test sets
 * Time.timeScale back to 1 after freezing it, since both are static and would reach later tests.
 * The last two tests call the formatting and time helpers directly with worked inputs.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using Xunit;

/// <summary>
/// Settings and i18n, the debug panel, GameDefManagerTest's buttons, the hexagon board and the
/// game's timer, currency and time helpers, through the game's own start.
/// </summary>
public class ToolsTests
{
    [Fact]
    public void SettingItemsAreSentOnRequestAndTheSoundItemSetsTheMusicVolume()
    {
        using var game = new TestGame(null, "Hall");
        var sent = new List<SettingItem>();
        // Each Setting_ItemValues event replaces sent, so after the sound button it holds the
        // newest list.
        StrangeIocUtils.GetContextDispatcher().AddListener(NotificationType.Setting_ItemValues,
            (IEvent e) => sent = ((IEnumerable<SettingItem>) e.data).ToList());
        game.Do("gui 设置-获取选项列表");
        // The list must come in exactly this order: locale, effects, music.
        Assert.Equal(new[] {SettingItemType.SettingLocale, SettingItemType.SoundEffect, SettingItemType.SoundMusic}, sent.Select(i => i.Type));

        // The sound button's random volume reaches the player and the music source.
        game.TakeLog();
        game.Do("gui 设置-sound");
        Assert.DoesNotContain("[Exception]", game.TakeLog());
        var volume = StrangeIocUtils.GetInstance<PlayerManager>().player.soundMusicVolume;
        Assert.InRange(volume, 0f, 1f);
        Assert.Equal(volume, AudioPlayer.Instance.musicVolume);
        // The new volume is also in the list sent again for the music item.
        Assert.Equal(volume, sent.Single(i => i.Type == SettingItemType.SoundMusic).ValueFloat);
    }

    [Fact]
    public void SwitchingTheLocaleRelabelsTheI18nFooLabelsAndI18nedText()
    {
        // The locale is shared static state, so finally resets it even when an assertion fails.
        try
        {
            using var game = new TestGame(null, "I18nFoo");
            var zh = game.Show();
            Assert.Contains("Text2 \"开始\"", zh);
            Assert.Contains("I18nedText \"看视频领取\"", zh);
            Assert.Contains("ExampleText \"领取\"", zh);

            game.Do("gui 设置-local-en");
            var en = game.Show();
            Assert.Contains("Text2 \"Start\"", en);
            Assert.Contains("I18nedText \"Watch ad to collect\"", en);
            Assert.Contains("ExampleText \"Collect\"", en);
            Assert.Contains("ExampleText \"Oxygen\"", en);
            Assert.Contains("Text \"s\"", en);
            Assert.DoesNotContain("氧气", en);

            game.Do("gui 设置-local-zhcn");
            // Switching back must restore the exact first view text, including every label.
            Assert.Equal(zh, game.Show());

            // Once the view is gone, its mediator no longer follows the locale.
            Object.Destroy(game.session.uiRoot.transform.Find("I18nFoo").gameObject);
            game.Do("wait 0.1");
            game.TakeLog();
            game.Do("gui 设置-local-en");
            Assert.DoesNotContain("I18nFooMediator.OnLocaleChanged", game.TakeLog());
        }
        finally
        {
            LocaleContextHolder.SetLocale(null);
        }
    }

    [Fact]
    public void GameDefManagerTestButtonsLogTheirResults()
    {
        try
        {
            using var game = new TestGame();
            game.TakeLog();
            // Each button logs its result, and the assertions below match those lines.
            game.Do("gui sdk", "gui 玩家等级", "gui I18n", "gui BeanUtils", "gui BeanUtils2", "gui Test Ads Event");
            var log = game.TakeLog();
            Assert.DoesNotContain("[Exception]", log);
            Assert.Contains("[Sdk] ReportLogin", log);
            Assert.Contains("level = -100, levelDef = PlayerLevelDef{LevelUpExp=3, id=1}", log);
            Assert.Contains("level = 10, levelDef = PlayerLevelDef{LevelUpExp=42, id=10}", log);
            Assert.Contains("level = 1000, levelDef = PlayerLevelDef{LevelUpExp=3, id=1000}", log);
            Assert.Contains("[i18n] zh_CN -- common_collect -- 领取", log);
            Assert.Contains("[i18n] en -- common_collect_ad -- Watch ad to collect", log);
            Assert.Contains("[TEST] BeanUtilsMissionDef {[MissionDef Id= 66, GoalBallId= 88", log);
            Assert.Contains("[TEST] BeanUtils2MissionDef {[MissionDef Id=  1, GoalBallId=  0", log);
            // The I18n button leaves the shared locale at English, as its comment says.
            Assert.Equal(Mmo.Locale.ENGLISH, LocaleContextHolder.GetLocale());

            // delay: AsyncTaskUtils.Invoke waits two scaled seconds, none while time stands still.
            game.Do("gui delay", "wait 1.7");
            // 1.7 s is short of the 2 s delay.
            Assert.DoesNotContain("delay execute", game.TakeLog());
            // At timeScale 0, a further second of frames adds no scaled time, so 1.7 s stays 1.7
            // s.
            Time.timeScale = 0;
            game.Do("wait 1");
            Assert.DoesNotContain("delay execute", game.TakeLog());
            Time.timeScale = 1;
            // 1.7 + 0.3 reaches the 2 s, so the delayed action runs.
            game.Do("wait 0.3");
            Assert.Contains("[test delay] delay execute", game.TakeLog());
        }
        finally
        {
            LocaleContextHolder.SetLocale(null);
        }
    }

    private static TestGame InDropGameWithDebugPanel()
    {
        var game = new TestGame(null, "Hall");
        // Starts the drop game from the hall and opens the debug panel over it.
        game.Do("click AltalixHall/startButton", "click AltalixGame/tapToPlayPanel/Button", "click Hall/DebugButton");
        return game;
    }

    [Fact]
    public void DebugPanelEndsTheDropGameAndShowsALevelUp()
    {
        using (var game = InDropGameWithDebugPanel())
        {
            // The falling block, steered to column 0, is not let into column 2, which Game Die fills.
            game.Do("click Debug/ButtonGroup1/Game Die", "click Debug/closeButton", "down 304 1200", "drag 540 1200", "up 540 1200", "wait 1");
            var log = game.TakeLog();
            // The steered block lands at column 0, row 0, and the filled column then ends the
            // game.
            Assert.Contains("Block at target pos 0, 0", log);
            Assert.Contains("Game End", log);
            Assert.Contains("AltalixGameEnd", game.Show());
        }
        using (var game = InDropGameWithDebugPanel())
        {
            // The debug level-up event shows level 888 in the view.
            game.Do("click Debug/ButtonGroup1/Event Level Up", "wait 0.2");
            Assert.Contains("levelText \"LV.888\"", game.Show());
        }
    }

    [Fact]
    public void HexagonRefreshPutsATwoCellGroupInTheSpawnAreaThatTheHammerAndTheSpawnAreaSwap()
    {
        using var game = new TestGame(null, "HexagonGame");
        var cells = game.session.uiRoot.transform.Find("HexagonGame/Spawn/spawnCellGroup/_cells");
        Vector3 At(int i) => cells.GetChild(i).localPosition;
        // Positions are compared to 2 decimal places.
        void AssertAt(int i, float x, float y) { Assert.Equal(x, At(i).x, 2); Assert.Equal(y, At(i).y, 2); }

        game.Do("click HexagonGame/RefreshButton");
        Assert.Equal(2, cells.childCount);
        var nums = Enumerable.Range(0, 2).Select(i => cells.GetChild(i).GetComponent<CellView>().num).ToList();
        // The first cell's number falls in 1 to 3 and the second's in 5 to 9, and the second's
        // number skin is drawn.
        Assert.InRange(nums[0], 1, 3);
        Assert.InRange(nums[1], 5, 9);
        Assert.Contains($"<numberSkins{nums[1]}>", game.Show());
        AssertAt(0, -25, 40);
        AssertAt(1, 25, -40);

        // Half a second each way; a press while the cells move is ignored.
        game.Do("click HexagonGame/HammerButton", "wait 0.2");
        // 0.2 s into the hammer's half-second swap, cell 0 is partway, at 5,-8.
        AssertAt(0, 5, -8);
        // This press arrives while the cells still move, so it is ignored, and the hammer's swap
        // finishes with the cells exchanged.
        game.Do("click HexagonGame/Spawn", "wait 0.2");
        AssertAt(0, 25, -40);
        AssertAt(1, -25, 40);
        // Once the cells have settled, a press swaps them back within 0.5 s.
        game.Do("click HexagonGame/Spawn", "wait 0.5");
        AssertAt(0, -25, 40);

        game.Do("click HexagonGame/RefreshButton");
        // A second refresh still leaves two cells.
        Assert.Equal(2, cells.childCount);

        // The quiz's coin tick sends its Player, which the board leaves alone.
        StrangeIocUtils.GetInstance<PlayerManager>().player.coinRecoveryReadyAt = System.DateTime.Now;
        game.Do("wait 1");
        Assert.DoesNotContain("[Exception]", game.TakeLog());
    }

    [Fact]
    public void MethodExeToolRepeatsOncePerPeriodAtMostOncePerFrameAndReAddingRestartsTheTimer()
    {
        using var game = new TestGame();
        var calls = 0;
        MethodExeTool.InvokeHandler.Handler tick = () => calls++;
        // Period 1 s, up to 3 runs: 2.5 s gives calls at 1 s and 2 s.
        MethodExeTool.Invoke(tick, 1, 3);
        game.session.Run(2.5f);
        Assert.Equal(2, calls);
        // Re-adding restarts the timer, so 0.9 s later nothing has run. The next 5 s give 3 runs,
        // so 2 + 3 = 5.
        MethodExeTool.Invoke(tick, 1, 3);
        game.session.Run(0.9f);
        Assert.Equal(2, calls);
        game.session.Run(5);
        Assert.Equal(5, calls);

        // A 0.001 s period fires at most once per frame, so 0.05 s of frames adds only 3 calls,
        // reaching 8.
        MethodExeTool.Invoke(tick, 0.001f, 100);
        game.session.Run(0.05f);
        Assert.Equal(8, calls);
        // After cancel, a full second adds nothing.
        MethodExeTool.CancelInvoke(tick);
        game.session.Run(1);
        Assert.Equal(8, calls);

        // A handler may schedule a timer while the timers run.
        game.TakeLog();
        MethodExeTool.InvokeHandler.Handler again = null;
        // The handler schedules itself again from inside its own call. 2.5 s gives 2 calls, so 8
        // becomes 10.
        again = () => { calls++; MethodExeTool.Invoke(again, 1); };
        MethodExeTool.Invoke(again, 1);
        game.session.Run(2.5f);
        Assert.Equal(10, calls);
        Assert.DoesNotContain("[Exception]", game.TakeLog());
    }

    [Fact]
    public void CurrencyShowsWholeNumbersUpToItsThresholdThenThousandsWithSuffixes()
    {
        // long values stay whole up to 99999, while 123456 becomes 123.46k. long.MaxValue, about
        // 9.22e18, takes the ab suffix.
        Assert.Equal("99999", CurrencyUtils.FormatCurrency(99999L));
        Assert.Equal("123.46k", CurrencyUtils.FormatCurrency(123456L));
        Assert.Equal("9.22ab", CurrencyUtils.FormatCurrency(long.MaxValue));
        // The double overload stays whole at 9999 but turns 12345 into 12.35k, and 2e33 falls back
        // to exponent form.
        Assert.Equal("9999", CurrencyUtils.FormatCurrency(9999.0));
        Assert.Equal("12.35k", CurrencyUtils.FormatCurrency(12345.0));
        Assert.Equal("2.00e+033", CurrencyUtils.FormatCurrency(2e33));
    }

    [Fact]
    public void GameUtilsTimesDigestsAndVersions()
    {
        // 3723000 ms is 1 h 2 min 3 s. 90000000 ms is 25 h, and hours do not wrap at 24.
        Assert.Equal("01:02:03", GameUtils.formatLeftTime(3723000));
        Assert.Equal("25:00:00", GameUtils.formatLeftTime(90000000));
        // 90000000 ms is one day plus one hour, so its day starts at 86400000.
        Assert.Equal(86400000, GameUtils.GetBeginOfToday(90000000));
        Assert.False(GameUtils.IsSameDay(0));
        Assert.True(GameUtils.IsSameDay(GameUtils.CurrentTimeMillis()));
        // This is the standard MD5 of "abc". Length 16 keeps the middle characters 8 to 23, and an
        // empty input gives null.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GameUtils.Md5Encrypt("abc"));
        Assert.Equal("3cd24fb0d6963f7d", GameUtils.Md5Encrypt("abc", 16));
        Assert.Null(GameUtils.Md5Encrypt(""));
        // Quotes and the newline inside the value come out escaped.
        Assert.Equal("{\"a\":\"say \\\"hi\\\"\\n\"}", GameUtils.DictionaryToJson(new Dictionary<string, string> {{"a", "say \"hi\"\n"}}));
        // Missing parts count as 0, so 1.2 equals 1.2.0. Parts compare as numbers, so 1.10 is
        // above 1.9 and 1.2 is below 1.2.1.
        Assert.Equal(0, GameUtils.CompareVersion("1.2", "1.2.0"));
        Assert.Equal(1, GameUtils.CompareVersion("1.10", "1.9"));
        Assert.Equal(-1, GameUtils.CompareVersion("1.2", "1.2.1"));
    }
}
