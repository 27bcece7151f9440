/*
 * GM player command bean registered by GmManager, holding the context dispatcher and a
 * GSLogReportTests instance.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using Object = UnityEngine.Object;

/// <summary>
/// GM 玩家操作
/// </summary>
public class GmPlayerHandler
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher ContextDispatcher { get; set; }
    public GSLogReportTests GSLogReportTests { get; set; }
}
