/*
 * Once executed, the command stays alive and listens for band notifications. Entering swaps the
 * hall panel for the band panel and requests the band book, which is read from BandManager and
 * dispatched back as BandBookInfo. A request to advance a member's state acts by that member's
 * current state.
 */
using Mmo;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class BandCommand : EventCommand
{
    [Inject] public PopupMediator popupMediator { set; get; }
    [Inject] public BandManager bandManager { set; get; }

    [Inject] public AdsServiceLike adsService { set; get; }

    public override void Execute()
    {
        // Retain keeps the command from being released after Execute, so it stays alive to serve
        // its listeners.
        Retain();

        dispatcher.AddListener(NotificationType.BandEnterReq, onBandEnterReq);

        dispatcher.AddListener(NotificationType.BandGetBookReq, OnBandGetBookReq);

        dispatcher.AddListener(NotificationType.BandNumberNextStateReq, OnBandNumberNextStateReq);

        Debug.Log(string.Format("[Band] Command Initialized."));
    }
    
    private void OnBandNumberNextStateReq(IEvent payload)
    {
        Debug.Log(string.Format("[Band] OnBandNumberNextStateReq. {0}", payload.data));
        // The payload data must be a BandMember; any other type makes this cast throw.
        var bandMember = (BandMember) payload.data;

        if (bandMember.state == BandMemberState.DoNotUnlock)
        {
        }
        else if (bandMember.state == BandMemberState.CanBeUnlocked)
        {
            // Unlocking needs a rewarded ad, and unlock plus mark-used happen only inside the
            // reward callback.
            adsService.ShowRewarded(EventSource.BandMemberUnlock, () =>
            {
                bandManager.UnlockMember(bandMember);
                bandManager.SetUsed(bandMember);
            });
        }
        else if (bandMember.state == BandMemberState.NotUsed)
        {
            // An unlocked but unused member is marked used without an ad; the DoNotUnlock and Used
            // states do nothing.
            bandManager.SetUsed(bandMember);
        }
        else if (bandMember.state == BandMemberState.Used)
        {
        }
    }

    private void OnBandGetBookReq()
    {
        Debug.Log("[Band] OnBandGetBookReq.");
        BandBook book = bandManager.GetBandBook();
        dispatcher.Dispatch(NotificationType.BandBookInfo, book);
    }

    void onBandEnterReq()
    {
        Debug.Log("[Band] onBandEnterReq.");
        popupMediator.HidePanel(PanelKeys.Hall);
        popupMediator.OpenPanel(PanelKeys.Band);
        dispatcher.Dispatch(NotificationType.BandGetBookReq);
    }
}
