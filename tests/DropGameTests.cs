/*
 * Plays the drop game end to end through TestGame, which takes typed commands (click, toggle,
 * down, up, wait), prints the scene with Show and hands back logged lines with TakeLog. Each test
 * first calls Saved, which points the persistent data path at a fresh temp folder and writes a
 * PlayerData JSON holding the wanted board into PlayerPrefs; Play or a new TestGame then loads it.
 * Results are read back from the same PlayerPrefs key through LitJson, so Save and Board see what
 * the game has stored by then. Passing the same folder to a second TestGame checks what survives a
 * restart. Setting edits a Resources properties file and restores it on Dispose, so it is created
 * before the TestGame that should read it.
 */
using System;
using System.IO;
using System.Linq;
using Altalix;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The drop game, played through the host's scene and typed commands. Boards are set up as a
/// saved game (the PlayerData key that Altalix.PlayerManager loads) and read back from the save.
/// </summary>
public class DropGameTests
{
    /// <summary>
    /// Row 0 and 1 around column 1 hold 3, 1, 2 and 2, _, 3: a block dropped into column 1 lands
    /// between a 1 below, a 2 on its left and a 3 on its right, so any number the first rule
    /// draws (1 to 3) merges; nothing merges before.
    /// </summary>
    internal const string MergeBoard = "{'num':3,'col':0,'row':0},{'num':1,'col':1,'row':0},{'num':2,'col':2,'row':0},"
                              + "{'num':2,'col':0,'row':1},{'num':3,'col':2,'row':1}";

    /// <summary>Column 0 holds six blocks of 5 and 6, above what the rule for 6 draws (1 to 4): one more fills it.</summary>
    const string TallBoard = "{'num':5,'col':0,'row':0},{'num':6,'col':0,'row':1},{'num':5,'col':0,'row':2},"
                             + "{'num':6,'col':0,'row':3},{'num':5,'col':0,'row':4},{'num':6,'col':0,'row':5}";

    /// <summary>
    /// Builds a unique folder path under the temp directory; the "N" format gives 32 hex digits
    /// with no hyphens. Nothing is created on disk here.
    /// </summary>
    static string NewDir() => Path.Combine(Path.GetTempPath(), "drop-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>A saved player (fields of Altalix.PlayerData) with this board and score.</summary>
    internal static string Saved(string player, string blocks = "", long score = 0)
    {
        // Each call gets its own folder, and PlayerPrefs is cleared, so no earlier test's keys or
        // files reach this one.
        var dir = NewDir();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        PlayerPrefs.DeleteAll();
        // Trace: Saved("'bestScore':40") builds
        // {'bestScore':40,'currentGameData':{'score':0,'blocks':[]}}. With an empty player no
        // comma is added, giving {'currentGameData':...}.
        var json = $"{{{player}{(player.Length > 0 ? "," : "")}'currentGameData':{{'score':{score},'blocks':[{blocks}]}}}}";
        // Single quotes become JSON's double quotes, so no value passed in here may itself contain
        // an apostrophe.
        PlayerPrefs.SetString("PlayerData", json.Replace('\'', '"'));
        // The folder is returned so a later TestGame can reopen the same save.
        return dir;
    }

    /// <summary>
    /// Parses the stored JSON afresh on every call, so each Save() reflects the latest write;
    /// values are not cached between asserts.
    /// </summary>
    static Altalix.PlayerData Save() => JsonMapper.ToObject<Altalix.PlayerData>(PlayerPrefs.GetString("PlayerData"));

    /// <summary>The saved board as "col,row=num", row by row.</summary>
    static string Board() => string.Join(" ", Save().currentGameData.blocks.Select(b => $"{b.col},{b.row}={b.num}"));

    static TestGame Play(string dir)
    {
        var game = new TestGame(dir);
        // Leaves the hall and dismisses the tap-to-play panel, so the next pointer input reaches
        // the board.
        game.Do("click AltalixHall/startButton", "click AltalixGame/tapToPlayPanel/Button");
        return game;
    }

    /// <summary>Pointer down and up over a column, then time for the fall and the merges.</summary>
    static void Drop(TestGame game, int col, float wait = 1.5f)
    {
        // Column centres are 118 apart from 304: column 4 gives x = 776. The fixed y of 1400 is
        // the same for every column.
        var x = 304 + 118 * col;
        game.Do($"down {x} 1400", $"up {x} 1400", $"wait {wait}");
    }

    /// <summary>Taps the block at that cell (column centres 304 + 118 col, row centres 547 + 118 row).</summary>
    static void Tap(TestGame game, int col, int row)
    {
        // Example: column 3, row 0 is tapped at (658, 547).
        game.Do($"down {304 + 118 * col} {547 + 118 * row}", $"up {304 + 118 * col} {547 + 118 * row}", "wait 1");
    }

    /// <summary>Writes settings into a profile's file (demo by default) of the game's Resources for the duration.</summary>
    internal sealed class Setting : IDisposable
    {
        readonly string file;
        readonly string text;

        public Setting(string line, string profile = "demo")
        {
            // The file next to the test binaries is edited, not a source copy, so the change lasts
            // only for this build's runs.
            file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Config", $"application-{profile}.properties");
            // The original text is kept so Dispose can write it back. The new line goes last in
            // the file.
            text = File.ReadAllText(file);
            File.WriteAllText(file, text + "\n" + line + "\n");
        }

        public void Dispose() => File.WriteAllText(file, text);
    }

    [Fact]
    public void StartInitializesEachCommandAndShowsTheHall()
    {
        // The app-log SDK is on (a null backend off Android) and the red gift's hb-type is set.
        using var setting = new Setting("social.app-log.state=1\nred-gift.hb-type=1");
        using var game = new TestGame(Saved("'bestScore':40"));
        Assert.Equal(1, StrangeIocUtils.GetInstance<RedGift.RedGiftProperties>().hbType);
        var log = game.TakeLog();
        // Every command must have logged "<name> Initialized.". A missing one names itself in the
        // failed Contains.
        foreach (var command in new[] {"[DropGame] DropGameCommand", "[Setting] SettingCommand", "[Mission] MissionCommand", "[Hall] Command",
                     "[Player] Command", "[Band] Command", "[HexagonGame] HexagonGameCommand", "[Sdk] Command", "[Start] StartCommand"})
            Assert.Contains(command + " Initialized.", log);
        Assert.Contains("[Sdk] ReportLogin", log);

        var hall = game.Show();
        Assert.Contains("bestScoreText \"最高分: 40\"", hall);
        Assert.Contains("soundToggle [toggle off]", hall);
        Assert.Contains("prizeWheelButton [button]", hall);
        Assert.Contains("startButton [button]", hall);
    }

    [Fact]
    public void DroppedBlocksLandMergeScoreAndComeBackAfterARestart()
    {
        var dir = Saved("", MergeBoard);
        string board;
        using (var game = Play(dir))
        {
            Drop(game, 4);
            // Column 4 is empty in MergeBoard, so the block lands on row 0. Nothing merges yet, so
            // exp and score stay 0 below.
            Assert.Contains("4,0=", Board());
            // A new install's volume is 0, the hall's sound toggle off.
            Assert.Contains("on EffectSource volume 0", game.TakeLog());
            Assert.Equal(0, Save().exp);
            Assert.Equal(0, Save().currentGameData.score);

            // The longer wait leaves time for a chain of merges to finish before the save is read.
            Drop(game, 1, 2.5f);
            board = Board();
            // MergeBoard's 5 blocks plus the two drops make 7, so fewer than 7 saved blocks means
            // at least one merge removed blocks.
            Assert.True(board.Split(' ').Length < 7, board);
            Assert.True(Save().currentGameData.score > 0);
            Assert.True(Save().exp > 0 || Save().level > 1);
            var shown = game.Show();
            Assert.Contains($"scoreText \"{Save().currentGameData.score}\"", shown);
            // Below level 2 the bar is expected at exp / 3, so exp 1 shows as [fill 0.33] and exp
            // 2 as [fill 0.67].
            Assert.Contains(Save().level > 1 ? "beginLevelText \"2\"" : $"[fill {Save().exp / 3f:0.##}]", shown);
        }

        using (var again = new TestGame(dir))
        {
            // Only the start button is clicked; the board must come from the save, unchanged.
            again.Do("click AltalixHall/startButton", "wait 1");
            Assert.Equal(board, Board());
            Assert.Contains($"scoreText \"{Save().currentGameData.score}\"", again.Show());
        }
    }

    [Fact]
    public void FillingTheExpBarShowsTheLevelUpDialogAfterTheMerge()
    {
        // Level 1 with exp 2 plus the merge from dropping into column 1 is expected to reach level
        // 2.
        using var game = Play(Saved("'level':1,'exp':2", MergeBoard));
        Drop(game, 1, 2.5f);

        Assert.Equal(2, Save().level);
        var shown = game.Show();
        Assert.Contains("levelText \"LV.2\"", shown);
        Assert.Contains("beginLevelText \"2\"", shown);
        game.Do("click AltalixLevelUp/okButton");
        Assert.DoesNotContain("AltalixLevelUp", game.Show());
    }

    [Fact]
    public void PauseResumesRestartsGoesHomeAndKeepsTheSound()
    {
        var dir = Saved("", MergeBoard, 40);
        using (var game = Play(dir))
        {
            game.Do("click AltalixGame/pauseButton");
            Assert.Contains("AltalixGamePaused", game.Show());
            game.Do("click AltalixGamePaused/playButton");
            var resumed = game.Show();
            Assert.DoesNotContain("AltalixGamePaused", resumed);
            // Resuming returns to the tap-to-play panel rather than straight to play.
            Assert.Contains("tapToPlayPanel", resumed);

            game.Do("click AltalixGame/tapToPlayPanel/Button", "click AltalixGame/pauseButton", "toggle AltalixGamePaused/soundToggle on");
            // Turning the pause dialog's toggle on sets both the music and the effect volume to 1.
            Assert.Equal(1f, AudioPlayer.Instance.musicVolume);
            Assert.Equal(1f, AudioPlayer.Instance.effectVolume);

            game.Do("click AltalixGamePaused/restartButton");
            Assert.Contains("AltalixGameRestart", game.Show());
            game.Do("click AltalixGameRestart/restartButton", "wait 1");
            var restarted = game.Show();
            Assert.DoesNotContain("AltalixGameRestart", restarted);
            Assert.DoesNotContain("AltalixGamePaused", restarted);
            Assert.DoesNotContain("BlockView", restarted);
            Assert.Contains("scoreText \"0\"", restarted);
            // The restart empties the saved board as well as the scene.
            Assert.Equal("", Board());

            game.Do("click AltalixGame/tapToPlayPanel/Button", "click AltalixGame/pauseButton", "click AltalixGamePaused/homeButton");
            Assert.Contains("startButton [button]", game.Show());
        }

        using (var again = new TestGame(dir))
        {
            // A fresh TestGame on the same folder shows the toggle on, so the sound choice was
            // saved.
            Assert.Contains("soundToggle [toggle on]", again.Show());
            Assert.Equal(1f, AudioPlayer.Instance.musicVolume);
        }
    }

    [Fact]
    public void AFullColumnEndsTheGameThenRestartOrAdRevive()
    {
        using (var game = Play(Saved("", TallBoard, 40)))
        {
            // The end dialog is expected after two drops into column 0.
            Drop(game, 0);
            Drop(game, 0);
            var end = game.Show();
            Assert.Contains("AltalixGameEnd", end);
            // The search starts at the end dialog so its own scoreText is matched, not the game
            // screen's.
            Assert.Contains("scoreText \"40\"", end.Substring(end.IndexOf("AltalixGameEnd", StringComparison.Ordinal)));

            game.Do("click AltalixGameEnd/restartButton", "wait 1");
            Assert.DoesNotContain("AltalixGameEnd", game.Show());
            Assert.DoesNotContain("BlockView", game.Show());
        }

        using (var game = Play(Saved("", TallBoard, 40)))
        {
            Drop(game, 0);
            Drop(game, 0);
            game.Do("click AltalixGameEnd/reviveButton");
            // Right after the revive the countdown shows 1 and the end dialog is still up; the 1.5
            // s wait below lets it finish.
            Assert.Contains("CountDownText \"1\"", game.Show());
            Assert.Contains("AltalixGameEnd", game.Show());

            game.Do("wait 1.5");
            Assert.DoesNotContain("AltalixGameEnd", game.Show());
            Assert.DoesNotContain("Rewarded", game.Show());
            // After the revive, column 0 is expected to keep only rows 0, 1 and 2.
            Assert.Equal(new[] {0, 1, 2}, Save().currentGameData.blocks.Where(b => b.col == 0).Select(b => b.row));
            game.Do("click AltalixGame/tapToPlayPanel/Button");
            Drop(game, 3);
            // In save order the remaining 0,0 block comes first, then the new block in column 3.
            Assert.StartsWith("0,0=5 3,0=", Board());
        }

        // A game saved with a full column ends at the first shot, with no block dropped.
        using (var game = Play(Saved("", TallBoard + ",{'num':1,'col':0,'row':6}")))
        {
            game.Do("wait 1");
            var end = game.Show();
            Assert.Contains("AltalixGameEnd", end);
            // Split gives one more piece than there are matches, so 7 BlockView entries: the six
            // TallBoard blocks plus the one at row 6.
            Assert.Equal(7, end.Split("BlockView").Length - 1);
        }
    }

    [Fact]
    public void HammersRemoveBlocksAndTheAdAddsThemWhenNoneAreLeft()
    {
        // Row 0 holds 1, 2, 1, 3 in columns 0 to 3. The save has one minimum hammer (prop3) and no
        // custom hammer (prop4).
        var board = "{'num':1,'col':0,'row':0},{'num':2,'col':1,'row':0},{'num':1,'col':2,'row':0},{'num':3,'col':3,'row':0}";
        using var game = Play(Saved("'prop3Count':1,'prop4Count':0", board));

        game.Do("click AltalixGame/minimumHammer/_button");
        Assert.Contains("readyToUseView", game.Show());
        // The tap is on the 3 in column 3, yet the expected board loses both 1s and keeps the 2
        // and the 3.
        Tap(game, 3, 0);
        Assert.Equal("1,0=2 3,0=3", Board());
        Assert.Equal(0, Save().prop3Count);

        game.Do("click AltalixGame/customHammer/_button");
        // With none left, the click starts the ad. The count stays 0 until the wait, then rises to
        // 3.
        Assert.Equal(0, Save().prop4Count);
        game.Do("wait 1.5");
        Assert.Equal(3, Save().prop4Count);
        // Index 1 is the text after the first "customHammer", so the _numText checked is the one
        // under that button.
        Assert.Contains("_numText \"3\"", game.Show().Split("customHammer")[1]);

        game.Do("click AltalixGame/customHammer/_button");
        // The custom hammer removes only the tapped 2 and costs one use, 3 to 2.
        Tap(game, 1, 0);
        Assert.Equal("3,0=3", Board());
        Assert.Equal(2, Save().prop4Count);

        // The falling block, in column 2 since the start, lands where the minimum hammer emptied.
        Drop(game, 2);
        Assert.Contains("Block at target pos 2, 0", game.TakeLog());
    }

    [Fact]
    public void APrizeWheelSpinGrantsTheDrawnRewardAndStopsOnItsSlot()
    {
        // Coins and both prop counts start at 0, so whichever one changes shows which slot was
        // drawn.
        using var game = new TestGame(Saved("'coin':0,'prop3Count':0,'prop4Count':0"));
        game.Do("click AltalixHall/prizeWheelButton");
        Assert.Contains("AltalixPrizeWheel", game.Show());

        // A press while the wheel turns draws nothing more.
        game.Do("click AltalixPrizeWheel/playButton", "click AltalixPrizeWheel/playButton", "wait 3.5");
        var save = Save();
        var items = JsonMapper.ToObject(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Config", "metadata.json")))["prizeWheelItems"];
        // Single finds the one slot whose reward matches the save. Type 1 adds coins, type 3 adds
        // prop3, any other adds prop4; the coin == 0 checks rule out coin slots. No match or two
        // matches fail the test.
        var drawn = Enumerable.Range(0, items.Count).Single(i =>
        {
            var number = (int) items[i]["rewardNumber"];
            switch ((int) items[i]["rewardType"])
            {
                case 1: return save.coin == number;
                case 3: return save.prop3Count == number && save.coin == 0;
                default: return save.prop4Count == number && save.coin == 0;
            }
        });
        var angle = game.session.uiRoot.transform.Find("AltalixPrizeWheel(Clone)/turnTable").localEulerAngles.z;
        // Slot i is expected at 360 / count * i degrees: with 8 slots, slot 3 is 135. The actual
        // angle is folded into [0, 360) so negative turns compare, then both are checked to one
        // decimal place.
        Assert.Equal((360 + 360f / items.Count * drawn) % 360, (angle % 360 + 360) % 360, 1);
    }

    [Fact]
    public void TheWinDialogsOkStartsTheNextMission()
    {
        using var game = new TestGame(Saved("", MergeBoard, 40), "Debug");
        // The Debug panel's "Open Game Win" button opens the win dialog without playing to a win.
        game.Do("click AltalixHall/startButton", "click AltalixGame/tapToPlayPanel/Button", "click Debug/ButtonGroup1/Open Game Win");
        Assert.Contains("AltalixGameWin", game.Show());

        game.Do("click AltalixGameWin/okButton", "wait 1");
        var next = game.Show();
        Assert.DoesNotContain("AltalixGameWin", next);
        Assert.DoesNotContain("BlockView", next);
        Assert.Contains("scoreText \"0\"", next);
        Assert.Contains("tapToPlayPanel", next);
    }

    [Fact]
    public void FreeAdsRewardAtOnceAndAnUnknownProviderStopsTheStart()
    {
        using (new Setting("ads-provider-type=Free"))
        using (var game = Play(Saved("'prop4Count':0")))
        {
            game.Do("click AltalixGame/customHammer/_button");
            // The Free provider pays at once: the prop4 count is 3 with no wait, unlike the ad in
            // the hammer test.
            Assert.Equal(3, Save().prop4Count);
        }

        using (new Setting("ads-provider-type=Nothing"))
        using (var game = new TestGame(Saved("")))
        {
            // An unknown provider name stops the start: the error is logged and the hall never
            // shows.
            Assert.Contains("Not found AdsProvider", game.TakeLog());
            Assert.DoesNotContain("AltalixHall", game.Show());
        }
    }

    [Fact]
    public void APointerUpOutsideTheColumnsChangesNothing()
    {
        using var game = Play(Saved("", MergeBoard));
        var before = Board();
        // x = 100 is left of column 0's centre at 304. The lone pointer up at (540, 1900) has no
        // matching down on the board.
        game.Do("down 100 1400", "up 100 1400", "wait 1.5", "up 540 1900", "wait 1.5");
        Assert.Equal(before, Board());
        Assert.DoesNotContain("Block at target pos", game.TakeLog());
    }
}
