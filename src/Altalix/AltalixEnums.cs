namespace Altalix
{
    /// <summary>
    /// Drop game events: requests and replies on the context dispatcher, and the game's own
    /// events on AltalixGame.eventDispatcher.
    /// </summary>
    public enum AltalixEventType
    {
        GameCommandSetup,

        // requests handled by DropGameCommand
        HallEnterReq,
        GameEnterReq,
        GamePausedReq,
        GameRestartOpenReq,
        GameRestartReq,
        GameReviveReq,
        GameWinOpenReq,
        GameNextMissionReq,
        PropUseReq,
        PrizeWheelOpenReq,
        PrizeWheelDraw,
        SettingSetSoundReq,
        SettingGetSoundReq,

        // replies and notices
        GameInfo,
        PlayerInfo,
        PlayerLevelUp,
        PrizeWheelDrawResult,
        SettingSoundInfo,

        // events of a running game
        GameStateChanged,
        GamingNextBlockUpdated,
        GamingShootingBlockRunning,
        GamingBlockAdded,
        GamingBlockRemoved,
        GamingTableBlockChanged,
        GamingScoreChanged,
        GamingAfterMerge,
    }

    public enum DropGameState
    {
        None,
        TouchToPlay,
        Playing,
        PrepareToRemove,
        PrepareToEnd,
        End,
    }

    /// <summary>
    /// A block steered while falling slowly (Walking), released to drop fast (Running), landed
    /// (AtTarget).
    /// </summary>
    public enum BlockState
    {
        Walking,
        Running,
        AtTarget,
    }

    /// <summary>
    /// Prize and prop kinds; the values are PrizeWheelItemDef.rewardType and index the prop
    /// textures of AltalixSetting. Hammers 3 and 4 are counted in prop3Count and prop4Count.
    /// </summary>
    public enum PropType
    {
        Null = 0,
        Coin = 1,
        RedGiftBalance = 2,
        MinimumHammer = 3,
        CustomHammer = 4,
        CashCoin = 5,
    }
}
