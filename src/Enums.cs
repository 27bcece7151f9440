/// <summary>
/// Events on the context dispatcher for the quiz, band, hall, settings, ads and hexagon parts.
/// </summary>
public enum NotificationType
{
    // setup: each one makes a command attach its listeners
    SettingCommandSetup,
    MissionCommandSetup,
    HallCommandSetup,
    PlayerCommandSetup,
    BandCommandSetup,
    SdkCommandSetup,
    HexagonCommandSetup,

    // player
    PlayerDataLoadReq,
    PlayerDataLoaded,
    PlayerDataChanged,
    PlayerAddCoinReq,

    // hall and windows
    HallEnterReq,
    HallEntered,
    WindowOpenReq,
    DebugOpenReq,
    GameStarted,

    // missions
    MissionEnterReq,
    MissionEntered,
    MissionStartNew,
    MissionGetQuestionReq,
    MissionQuestionInfo,
    MissionSubmitAnswerReq,
    MissionAnswerResult,
    MissionAgainQuestionReq,
    MissionAddCoinReq,
    MissionAddDpReq,
    MissionDeathSuccess,

    // band book
    BandEnterReq,
    BandGetBookReq,
    BandBookInfo,
    BandMemberInfo,
    BandNumberNextStateReq,

    // settings
    Setting_GetItemValuesReq,
    Setting_SetItemValueReq,
    Setting_ItemValues,
    Setting_LocaleChanged,
    SettingSoundMusicChanged,

    // ads
    AdsCommonEvent,

    // hexagon board
    HexagonEnterReq,
}

/// <summary>
/// Keys of the panels the view registry builds (HexagonSetup serializes them, so new keys go at
/// the end). The last four are the drop game's popups, for the command that opens them.
/// </summary>
public enum PanelKeys
{
    Hall,
    Mission,
    Band,
    CoinAdd,
    Debug,
    DemoAds,
    HexagonGame,
    AltalixHall,
    AltalixGame,
    AltalixGameEnd,
    AltalixLevelUp,
    AltalixGamePaused,
    AltalixGameRestart,
    AltalixGameWin,
    AltalixPrizeWheel,
}

/// <summary>
/// Why an ad is shown or coins change; carried in ad events and reports.
/// </summary>
public enum EventSource
{
    Null,
    AddCoinAd,
    AddDpAd,
    AnswerAgain,
    AnswerSuccess,
    MissionSuccessReward,
    BandMemberUnlock,
    OpenRedGift,
    RedGiftGiveUp,
}

/// <summary>
/// Saved in MissionData and in the player's current mission, so the order is kept.
/// </summary>
public enum MissionType
{
    Training,
    Death,
}

/// <summary>
/// A run in progress is Idle, which is also what Mission.over calls Ongoing: a death run is over
/// once it has succeeded or failed. Saved as its number.
/// </summary>
public enum MissionState
{
    Idle = 0,
    Ongoing = Idle,
    Success,
    Fail,
}

/// <summary>
/// Unanswered, answered right, answered wrong; for a question and for each of its options.
/// </summary>
public enum QuestionState
{
    Idle,
    Yes,
    No,
}

/// <summary>
/// Keys of the player's counters, saved as numbers.
/// </summary>
public enum PlayerStatType
{
    DeathMissionSuccessNumber,
    RewardedVideoNumber,
}

/// <summary>
/// Saved per member as stateCode. Locked (not enabled) -> DoNotUnlock (condition not met) ->
/// CanBeUnlocked -> NotUsed / InUse once unlocked.
/// </summary>
public enum BandMemberState
{
    Locked,
    DoNotUnlock,
    CanBeUnlocked,
    NotUsed,
    InUse,
    Used,
}

/// <summary>
/// The row of a band member, parsed from BandMemberDef.type; the book shows one row per value in
/// this order.
/// </summary>
public enum BandMemberType
{
    Characters = 1,
    Drum = 2,
    Bass = 3,
    Keyboard = 4,
}

/// <summary>
/// BandMemberDef.unlockType, as BandManager checks it: 1 training level, 2 death successes,
/// 3 rewarded videos watched.
/// </summary>
public enum BandMemberUnlockType
{
    PassLevel = 1,
    SuccessTime = 2,
    Ad = 3,
}

public enum SettingItemType
{
    SettingLocale,
    SoundEffect,
    SoundMusic,
}

/// <summary>
/// Layout of a hexagon cell group; HexagonSetup.cellGroupPrefabs is indexed by this value.
/// </summary>
public enum BlockGroupShowType
{
    Single,
    TwoLeft,
    TwoMid,
    TwoRight,
}

/// <summary>
/// State of one hexagon cell; no state is read yet.
/// </summary>
public enum CellState
{
}

/// <summary>
/// The distribution channel; its name is an Env profile (application-demo.properties).
/// </summary>
public enum AppChannelType
{
    demo,
}

/// <summary>
/// The build; its name is an Env profile after the channel.
/// </summary>
public enum AppBuildType
{
    debug,
    release,
}
