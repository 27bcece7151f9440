/*
 * Base for the panel mediators: it registers views in the injected registry under a key and
 * exposes the context dispatcher as contextDispatcher. It also turns native ad show and hide calls
 * into dispatched requests, and the show request carries the screen rect.
 */
using Altalix;
using Mmo;
using Mmo.Itf;
using Mmo.Json;
using RedGift;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class BasedMediator : EventMediator
{
    [Inject]
    public ViewRegistry viewRegistry { get; set; }

    public IEventDispatcher contextDispatcher
    {
        get
        {
            return dispatcher;
        }
    }


    protected void AddView(object name, View view)
    {
        viewRegistry.AddView(name, view);
    }

    protected void ShowNativeAd(Rect nativeAdRect)
    {
        dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, nativeAdRect);
    }

    protected void HideNativeAd()
    {
        dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
    }
}
