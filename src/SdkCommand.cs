/*
 * Retained command that forwards two events to SdkManager: GameStarted reports a login, and each
 * AdsCommonEvent reports its AdsEvent.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

/// <summary>
/// SDK 命令
/// </summary>
public class SdkCommand : EventCommand
{
    #region inject

    [Inject] public SdkManager sdkManager { get; set; }

    #endregion

    public override void Execute()
    {
        Retain();

        dispatcher.AddListener(NotificationType.AdsCommonEvent, OnAdsCommonEvent);
        dispatcher.AddListener(NotificationType.GameStarted, OnGameStarted);

        Debug.Log($"[Sdk] Command Initialized.");
    }

    private void OnGameStarted()
    {
        sdkManager.ReportLogin();
    }

    private void OnAdsCommonEvent(IEvent e)
    {
        // e.data must be an AdsEvent; the cast throws on any other type.
        var ads = (AdsEvent) e.data;
        sdkManager.ReportAdEvent(ads);
    }
}
