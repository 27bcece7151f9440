/*
 * Injected singleton holding the context dispatcher; TestAds does nothing.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public class GSLogReportTests
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher ContextDispatcher { get; set; }

    public void TestAds()
    {
    }
}
