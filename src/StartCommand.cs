/*
 * Starts the game by dispatching every command setup event, then the hall entry, player data load
 * and game started requests.
 */
using UnityEngine;
using strange.extensions.command.impl;

/// <summary>
/// 开始命令
/// </summary>
public class StartCommand : EventCommand
{
    public override void Execute()
    {
        // All setup events go out before the requests below, so listeners registered during setup,
        // such as PlayerCommand's PlayerDataLoadReq handler, are in place when those requests are
        // sent.
        dispatcher.Dispatch(NotificationType.SettingCommandSetup);
        dispatcher.Dispatch(NotificationType.MissionCommandSetup);

        dispatcher.Dispatch(NotificationType.HallCommandSetup);

        dispatcher.Dispatch(NotificationType.PlayerCommandSetup);
        dispatcher.Dispatch(NotificationType.BandCommandSetup);
        dispatcher.Dispatch(NotificationType.SdkCommandSetup);
        dispatcher.Dispatch(NotificationType.HexagonCommandSetup);

        dispatcher.Dispatch(Altalix.AltalixEventType.GameCommandSetup);
        dispatcher.Dispatch(RedGift.RedGiftEvents.CommandSetup);
        dispatcher.Dispatch(Altalix.AltalixEventType.HallEnterReq);

        // 加载用户数据
        dispatcher.Dispatch(NotificationType.PlayerDataLoadReq);
        // The login is reported once the player data is loaded.
        dispatcher.Dispatch(NotificationType.GameStarted);

        Debug.Log($"[Start] StartCommand Initialized.");
    }
}
