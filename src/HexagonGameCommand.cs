/*
 * Command that stays alive and listens for the hexagon-enter request, then opens the hexagon game
 * panel; unlike the hall and band handlers it hides no panel first.
 */
using Altalix;
using Mmo;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class HexagonGameCommand : EventCommand
{
    [Inject] public GameOptions gameOptions { set; get; }
    [Inject] public PlayerManager playerManager { set; get; }
    [Inject] public MissionManager missionManager { set; get; }
    [Inject] public PopupMediator popupMediator { set; get; }

    [Inject] public AdsServiceLike adsService { set; get; }

    public override void Execute()
    {
        // Retain keeps the command from being released once Execute returns, so it stays alive to
        // serve its listener.
        Retain();


        dispatcher.AddListener(NotificationType.HexagonEnterReq, OnHexagonEnterReq);

        Debug.Log("[HexagonGame] HexagonGameCommand Initialized.");
    }

    private void OnHexagonEnterReq()
    {
        Debug.Log("[HexagonGame] OnHexagonEnterReq.");
        popupMediator.OpenPanel(PanelKeys.HexagonGame);
    }
}
