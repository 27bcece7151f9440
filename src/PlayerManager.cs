/*
 * Owns the single Player. It loads the player lazily from PlayerPrefs as LitJson text, repairs it,
 * and saves it back after changes. The first read of the player property loads or creates the
 * player, resets the daily dp counters, applies coin recovery and saves at once. Coin and dp
 * operations reject non-positive amounts, update the player, raise PlayerDataChanged with the
 * player and save. A timed tick and two dispatcher events, Death mission success and rewarded ads,
 * also update the player. The conversion methods map between the Player and Mission models and the
 * PlayerData and MissionData form that is serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using DateUtils = Mmo.DateUtils;

public class PlayerManager
{
    // The drop game's Altalix.PlayerManager saves under "PlayerData"; the quiz keeps its own key.
    private const string PlayerDataKey = "QuizPlayerData";

    [Inject]
    public GameOptions gameOptions { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    // 游戏基础数据
    public Player player
    {
        get { return getPlayer(); }
    }

    private Player _player;

    [Inject]
    public GameDefManager gameDefManager { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        // Listeners are added in the PostConstruct method because injected properties such as
        // dispatcher are only set after the constructor.
        dispatcher.AddListener(NotificationType.MissionDeathSuccess, OnMissionDeathSuccess);
        dispatcher.AddListener(NotificationType.AdsCommonEvent, OnAdsCommonEvent);
        // OnTick is passed to MethodExeTool with 1 and int.MaxValue, and each tick tries coin
        // recovery.
        MethodExeTool.Invoke(OnTick, 1, int.MaxValue);
    }

    private void OnTick()
    {
        RecoverCoinOnTime();
    }

    private void OnMissionDeathSuccess()
    {
        player.AddStatNumber(PlayerStatType.DeathMissionSuccessNumber, 1);
        SavePlayer();
    }

    private void OnAdsCommonEvent(IEvent e)
    {
        // The cast expects every AdsCommonEvent to carry an AdsEvent. Only a rewarded video that
        // reached the Rewarded action is counted.
        var adsEvent = (AdsEvent) e.data;
        if (adsEvent.IsRewardedVideo && adsEvent.ActionType == AdsActionType.Rewarded)
        {
            player.AddStatNumber(PlayerStatType.RewardedVideoNumber, 1);
            SavePlayer();
        }
    }

    private void RecoverCoinOnTime()
    {
        // Uses _player rather than player, so a tick before the first access does not trigger a
        // load.
        if (_player != null && AddCoinRecovery(_player))
        {
            dispatcher.Dispatch(NotificationType.PlayerDataChanged, _player);
            SavePlayer();
        }
    }

    private bool AddCoinRecovery(Player mPlayer)
    {
        // Recovery adds at most one step per call, however long ago the ready time passed. With
        // coinMax 100, coinRecoveryValue 10 and coin 95, it adds 5. With coin 120 the difference
        // is -20, which is clamped to 0.
        if (mPlayer.coinRecoveryReadyAt <= DateTime.Now)
        {
            var addCoinValue = gameOptions.coinMax - mPlayer.coin;
            if (addCoinValue > gameOptions.coinRecoveryValue)
            {
                addCoinValue = gameOptions.coinRecoveryValue;
            }

            if (addCoinValue < 0)
            {
                addCoinValue = 0;
            }

            // The next ready time is reset even when nothing was added, and true is still
            // returned, so the caller notifies and saves.
            mPlayer.coinRecoveryReadyAt = DateTime.Now + TimeSpan.FromSeconds(gameOptions.coinRecoveryPeriodTime);
            mPlayer.coin = mPlayer.coin + addCoinValue;

            Debug.LogFormat("[Player] AddCoinRecovery {0}", mPlayer);

            return true;
        }

        return false;
    }

    public bool AddCoin(int coinVal,
                        EventSource source = EventSource.Null)
    {
        // Zero or negative amounts are rejected. The source argument is not used by this method.
        if (coinVal <= 0)
        {
            return false;
        }

        var newCoinVal = player.coin + coinVal;
        player.coin = newCoinVal;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

        SavePlayer();

        return true;
    }

    public bool CostCoin(int coinVal,
                         EventSource source = EventSource.Null)
    {
        if (coinVal <= 0)
        {
            return false;
        }

        var newCoinValue = player.coin - coinVal;
        // A cost larger than the balance is refused and nothing changes. For example, coin 3 with
        // cost 5 returns false.
        if (newCoinValue < 0)
        {
            return false;
        }

        player.coin = newCoinValue;

        dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

        SavePlayer();

        return true;
    }

    public void AddDp(int delta)
    {
        if (delta <= 0)
        {
            return;
        }

        var newVal = player.dp + delta;
        player.dp = newVal;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

        SavePlayer();
    }

    public bool CostDp(int costVal)
    {
        if (costVal <= 0)
        {
            return false;
        }

        var newVal = player.dp - costVal;
        if (newVal < 0)
        {
            return false;
        }

        player.dp = newVal;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

        SavePlayer();

        return true;
    }

    public void AddDpSupply(int delta)
    {
        if (delta <= 0)
        {
            return;
        }

        var newVal = player.dpSupply + delta;
        player.dpSupply = newVal;
        dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

        SavePlayer();
    }

    // 加上补给中"剩余"的次数
    public void AddDpRemaining()
    {
        // Moves one unit from the daily supply into dp, and does nothing once the supply is 0.
        if (player.dpSupply > 0)
        {
            player.dpSupply -= 1;
            player.dp += 1;

            dispatcher.Dispatch(NotificationType.PlayerDataChanged, player);

            SavePlayer();
        }
    }

    private Player CreateNewPlayerData()
    {
        var mPlayer = new Player();
        // The id is built from the current time in milliseconds.
        mPlayer.id = "Test_" + DateUtils.CurrentTimeMillis();
        mPlayer.coin = gameOptions.firstCoin;
        mPlayer.level = 1;
        mPlayer.coin = gameOptions.firstCoin;

        Debug.LogFormat("[Player] CreateNewPlayerData {0}", mPlayer);

        return mPlayer;
    }

    private Player getPlayer()
    {
        if (_player == null)
        {
            // The first access loads the player, and later calls return the cached instance.
            _player = LoadPlayer();
        }

        return _player;
    }

    private Player LoadPlayer()
    {
        var data = LoadPlayerData();

        Player mPlayer = null;
        try
        {
            // A conversion error is logged and falls through to a new player, so unreadable data
            // is replaced by the save below.
            mPlayer = ConvertPlayerEntityToModel(data);
        }
        catch (Exception e)
        {
            Debug.LogFormat("[Player] ConvertPlayerEntityToModel error: {0}", e.Message);
        }

        if (mPlayer == null)
        {
            mPlayer = CreateNewPlayerData();
        }

        // Repair runs on both loaded and new players. A new player has a default dpDailyUpdatedAt,
        // which is not today, so it receives the daily dp and supply.
        RepairPlayerData(mPlayer);

        // maxCoin is not stored. It is taken from the options on every load.
        mPlayer.maxCoin = gameOptions.coinMax;

        // Passes the object explicitly because _player is not yet assigned. SavePlayer() would go
        // through player and getPlayer and start loading again.
        SavePlayer(mPlayer);

        return mPlayer;
    }

    public PlayerData LoadPlayerData()
    {
        var encodedData = PlayerPrefs.GetString(PlayerDataKey);

        PlayerData mPlayer = null;
        // Empty or whitespace text, as on a first run, and unparseable JSON both end with null.
        if (!string.IsNullOrWhiteSpace(encodedData))
        {
            try
            {
                mPlayer = LitJson.JsonMapper.ToObject<PlayerData>(encodedData);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Load player data error {0}", e.Message);
            }
        }

        Debug.LogFormat("[Player] Load \nrawData: {0} \ndecodeData: {1}", encodedData, mPlayer);
        return mPlayer;
    }

    private void RepairPlayerData(Player mPlayer)
    {
        if (mPlayer == null)
        {
            return;
        }

        if (mPlayer.coin < 0)
        {
            mPlayer.coin = 0;
        }

        if (mPlayer.level < 1)
        {
            mPlayer.level = 1;
        }

        // On a new day, dp and dpSupply are set to the daily values rather than added to, so any
        // counts left from the previous day are dropped.
        if (!DateUtils.IsToday(mPlayer.dpDailyUpdatedAt))
        {
            mPlayer.dpDailyUpdatedAt = DateTime.Now;
            mPlayer.dp = gameOptions.dpDailyTimes;
            mPlayer.dpSupply = gameOptions.dpDailySupplyTimes;
        }

        AddCoinRecovery(mPlayer);
    }

    private Player ConvertPlayerEntityToModel(PlayerData source)
    {
        if (source == null)
        {
            return null;
        }

        Player target = new Player();
        target.id = source.id;
        target.nickname = source.nickname;
        target.coin = source.coin;
        target.coinRecoveryReadyAt = source.coinRecoveryReadyAt;
        target.level = source.level;
        target.dpDailyUpdatedAt = source.dpDailyUpdatedAt;
        target.dp = source.dp;
        target.dpSupply = source.dpSupply;

        target.createdAt = source.createdAt;
        target.updatedAt = source.updatedAt;

        if (source.stats != null)
        {
            foreach (var entryData in source.stats)
            {
                // Stats are stored as pairs with int keys and are cast back to the enum here.
                target.AddStatNumber((PlayerStatType) entryData.key, (int) entryData.value);
            }
        }

        if (source.missions != null)
        {
            foreach (var missionData in source.missions)
            {
                // Missions are added by type, so if several entries share a type, the last one is
                // kept.
                target.AddMission(ConvertMissionEntityToModel(missionData));
            }
        }

        return target;
    }

    private Mission ConvertMissionEntityToModel(MissionData source)
    {
        var target = new Mission
        {
            type = source.type,
        };
        target.setHistoryAnswerIds(source.historySongs);

        target.level = source.level;
        target.bestLevel = source.bestLevel;
        target.state = source.state;

        Question targetQuestion = null;
        // A question is rebuilt only when an answer id is stored (0 means none) and option ids
        // exist. Otherwise the mission's question stays null.
        if (source.answerSongId != 0 && source.optionSongIds != null)
        {
            targetQuestion = new Question()
            {
                answerSong = gameDefManager.getSongDefById(source.answerSongId),
                optionSongs = gameDefManager.getSongDefs(source.optionSongIds),
                state = source.questionState,
            };
        }

        target.question = targetQuestion;

        return target;
    }

    public void SavePlayer()
    {
        SavePlayer(player);
    }

    public void SavePlayer(Player mPlayer)
    {
        // updatedAt is stamped on every save.
        mPlayer.updatedAt = DateTime.Now;

        var data = ConvertPlayerModelToEntity(mPlayer);
        var encodedData = LitJson.JsonMapper.ToJson(data);
        Debug.LogFormat("[Player] Save encodedData: {0}", encodedData);
        PlayerPrefs.SetString(PlayerDataKey, encodedData);
    }

    private PlayerData ConvertPlayerModelToEntity(Player source)
    {
        var target = new PlayerData();
        target.id = source.id;
        target.nickname = source.nickname;
        target.level = source.level;
        target.coin = source.coin;
        target.coinRecoveryReadyAt = source.coinRecoveryReadyAt;
        target.dpDailyUpdatedAt = source.dpDailyUpdatedAt;
        target.dp = source.dp;
        target.dpSupply = source.dpSupply;

        target.createdAt = source.createdAt;
        target.updatedAt = source.updatedAt;

        var stats = source.stats;
        if (stats != null)
        {
            var statsEntities = new List<EntryData>();
            // Each enum key becomes an int key in an EntryData pair, the form that
            // ConvertPlayerEntityToModel reads back.
            foreach (var key in stats.Keys)
            {
                statsEntities.Add(new EntryData()
                {
                    key = (int) key,
                    value = stats[key],
                });
            }

            target.stats = statsEntities.ToArray();
        }

        if (source.missions != null)
        {
            var missionEntities =
                source.missions.Collect<Mission, MissionData>(ConvertMissionModelToEntity);
            target.missions = missionEntities.ToArray();
        }

        return target;
    }

    private MissionData ConvertMissionModelToEntity(Mission source)
    {
        var target = new MissionData();
        target.type = source.type;
        target.historySongs = source.historyAnswerIds?.ToArray();
        target.level = source.level;
        target.bestLevel = source.bestLevel;
        target.state = source.state;
        var sourceQuestion = source.question;
        // With no question, answerSongId keeps its default of 0, and the loader then rebuilds no
        // question.
        if (sourceQuestion != null)
        {
            target.questionState = sourceQuestion.state;
            target.answerSongId = sourceQuestion.answerSongId;
            target.optionSongIds = sourceQuestion.optionSongIds;
        }

        return target;
    }
}
