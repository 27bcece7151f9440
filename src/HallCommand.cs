/*
 * Command that stays alive and, on a hall-enter request, hides whichever panel is current, opens
 * the hall, announces HallEntered, then requests player data and the band book so the hall can
 * fill itself.
 */
using Mmo;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class HallCommand : EventCommand
{
    [Inject] public PopupMediator popupMediator { set; get; }

    public override void Execute()
    {
        Retain();

        dispatcher.AddListener(NotificationType.HallEnterReq, onHallRequestEnter);

        Debug.Log(string.Format("[Hall] Command Initialized."));
    }

    void onHallRequestEnter()
    {
        Debug.Log(string.Format("[Hall] onHallRequestEnter."));

        // Uses the current panel's name, so entering works from any panel.
        popupMediator.HidePanel(popupMediator.currentPanelName);

        popupMediator.OpenPanel(PanelKeys.Hall);

        dispatcher.Dispatch(NotificationType.HallEntered);

        dispatcher.Dispatch(NotificationType.PlayerDataLoadReq);
        dispatcher.Dispatch(NotificationType.BandGetBookReq);
    }
}
