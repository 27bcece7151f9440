/*
 * Drives the band book panel: it registers the view under the band key, sends a hall-enter request
 * when the close button is pressed, and passes dispatched band data to the view. A whole book
 * rebuilds every row, and a single member refreshes one cell in place.
 */
using Mmo;
using Mmo.Itf;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using Altalix;

public class BandBookMediator : BasedMediator
{
    [Inject]
    public BandBookView view { get; set; }

    public override void OnRegister()
    {
        AddView(PanelKeys.Band, view);
        view.Init();
        view.closeButton.onClick.AddListener(() =>
        {
            dispatcher.Dispatch(NotificationType.HallEnterReq);
        });
        
        dispatcher.AddListener(NotificationType.BandBookInfo, OnBandBookInfo);
        dispatcher.AddListener(NotificationType.BandMemberInfo, OnBandMemberInfo);
    }

    private void OnBandMemberInfo(IEvent payload)
    {
        var member = (BandMember)payload.data;
        // The cell is found by the member's row and column indices, so the view must already show
        // the book this member belongs to.
        view.UpdateMember(member);
    }

    private void OnBandBookInfo(IEvent payload)
    {
        var book = (BandBook)payload.data;
        view.SetBandBook(book);
    }
    
  
}
