/*
 * Keeps one AdContext per ad format, registered with AddAdContext before an ad is shown. Provider
 * callbacks then call the On* handlers, which look up that context and dispatch an AdsEvent
 * through the dispatcher from StrangeIocUtils. Reward, click and close dispatch only on the first
 * report per context, and counters absorb repeats. Registering again for the same format replaces
 * the context and so restarts its counters.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public abstract class AdsEventSupport
{
    private readonly IDictionary<AdsShowType, AdContext> _adContextMap = new Dictionary<AdsShowType, AdContext>();

    /// <summary>
    /// Event key for shown and rewarded dispatches only; clicked and closed always dispatch under
    /// AdsCommonEvent, whatever this field holds.
    /// </summary>
    public object DispatchEventType = NotificationType.AdsCommonEvent;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher EventDispatcher { get; set; }

    protected AdContext AddAdContext(object adsEventSource, AdsShowType showType, VoidCallback onSuccess)
    {
        var adContext = new AdContext(adsEventSource, showType, onSuccess);
        // Overwrites any earlier context for this format, so counters start again at zero, and the
        // old context's callback can no longer be reached.
        _adContextMap[showType] = adContext;
        return adContext;
    }

    protected AdContext GetAdContext(AdsShowType showType)
    {
        if (_adContextMap.ContainsKey(showType)) return _adContextMap[showType];
        return null;
    }

    protected void OnAdShown(AdsShowType showType)
    {
        var adContext = GetAdContext(showType);
        // Unlike the other handlers, shown is skipped when the source is null and is not
        // deduplicated, so every report dispatches.
        if (adContext != null && adContext.AdsEventSource != null)
        {
            StrangeIocUtils.GetContextDispatcher().Dispatch(DispatchEventType, 
                new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Shown));
        }
    }

    protected void OnAdReward(AdsShowType showType)
    {
        var adContext = GetAdContext(showType);
        if (adContext != null)
        {
            // Only the first reward per context pays out. For example, a provider reporting the
            // reward twice leaves RewardTimes at 2 with one callback and one event.
            if (adContext.RewardTimes == 0)
            {
                // The callback runs before listeners get the Rewarded event.
                adContext.Callback?.Invoke();
                StrangeIocUtils.GetContextDispatcher().Dispatch(DispatchEventType,
                    new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Rewarded));
            }

            adContext.RewardTimes++;
        }
    }

    protected void OnAdClicked(AdsShowType showType)
    {
        var adContext = GetAdContext(showType);
        if (adContext != null)
        {
            if (adContext.ClickTimes == 0)
                StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent,
                    new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Clicked));
            adContext.ClickTimes++;
        }
    }

    protected void OnAdClosed(AdsShowType showType)
    {
        var adContext = GetAdContext(showType);
        if (adContext != null)
        {
            if (adContext.CloseTimes == 0)
                StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.AdsCommonEvent,
                    new AdsEvent(adContext.AdsEventSource, adContext.ShowType, AdsActionType.Closed));
            adContext.CloseTimes++;
        }
    }

    protected void PublishAdsEvent(object eventSource, AdsShowType showType, AdsActionType actionType)
    {
        // Uses the injected dispatcher rather than the one fetched from StrangeIocUtils, so it
        // depends on injection having run.
        EventDispatcher.Dispatch(NotificationType.AdsCommonEvent, new AdsEvent(eventSource, showType, actionType));
    }

    /// <summary>
    /// Per-showing state. The On* handlers update the counters, which are public mutable fields.
    /// </summary>
    protected class AdContext
    {
        public readonly object AdsEventSource;
        public readonly VoidCallback Callback;
        public readonly AdsShowType ShowType;
        public int ClickTimes;
        public int CloseTimes;
        public int RewardTimes;

        public AdContext(object adsEventSource, AdsShowType showType, VoidCallback callback)
        {
            AdsEventSource = adsEventSource;
            ShowType = showType;
            Callback = callback;
        }
    }
}
