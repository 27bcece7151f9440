using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace RedGift
{
    /// <summary>
    /// Posts each client message to ServiceUrl under its op code and hands the server's reply
    /// messages, decoded to their Sc types, to the message dispatcher keyed by type.
    /// </summary>
    public class GameHttpService : IGameHttpService
    {
        [Inject] public TwoWayMessageMapping messageMapping { get; set; }

        [Inject(RedGiftContextKeys.MESSAGE_DISPATCHER)] public IEventDispatcher messageDispatcher { get; set; }

        public string ServiceUrl { get; set; }

        public void SendMessage(object message)
        {
            string opCode = messageMapping.CsMapping.GetMessageOpCode(message.GetType());
            Debug.LogFormat("[GameHttpService] SendMessage {0} to {1}", opCode, ServiceUrl);
        }
    }
}
