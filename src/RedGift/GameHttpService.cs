using System.Collections.Generic;
using System.Text;
using LitJson;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.Networking;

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

        private readonly Queue<object> _queue = new Queue<object>();

        private bool _sending;

        /// <summary>
        /// One message at a time, in order: each goes once the one before is answered, so it
        /// carries the token of a sign-in sent before it and its answer comes after theirs.
        /// </summary>
        public void SendMessage(object message)
        {
            Debug.LogFormat("[GameHttpService] SendMessage {0} to {1}", messageMapping.CsMapping.GetMessageOpCode(message.GetType()), ServiceUrl);
            _queue.Enqueue(message);
            if (!_sending)
            {
                SendNext();
            }
        }

        /// <summary>
        /// The body is {"opCode", "accessToken", "message"}; the reply is a list of
        /// {"opCode", "message"}. A failed request is logged and dropped.
        /// </summary>
        private void SendNext()
        {
            _sending = _queue.Count > 0;
            if (!_sending)
            {
                return;
            }
            object message = _queue.Dequeue();
            string opCode = messageMapping.CsMapping.GetMessageOpCode(message.GetType());
            JsonData body = new JsonData();
            body["opCode"] = opCode;
            body["accessToken"] = AccessTokenHolder.accessToken;
            body["message"] = JsonMapper.ToObject(JsonMapper.ToJson(message));
            UnityWebRequest request = new UnityWebRequest(ServiceUrl, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToJson())));
            request.SetRequestHeader("Content-Type", "application/json");
            request.SendWebRequest().completed += operation =>
            {
                try
                {
                    OnReply(opCode, request);
                }
                finally
                {
                    SendNext();
                }
            };
        }

        private void OnReply(string opCode, UnityWebRequest request)
        {
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogWarningFormat("[GameHttpService] {0} failed: {1}", opCode, request.error);
                return;
            }
            foreach (JsonData reply in JsonMapper.ToObject(request.downloadHandler.text))
            {
                System.Type type = messageMapping.ScMapping.GetMessageClass((string) reply["opCode"]);
                if (type == null)
                {
                    Debug.LogWarningFormat("[GameHttpService] unknown reply {0}", reply["opCode"]);
                    continue;
                }
                messageDispatcher.Dispatch(type, JsonMapper.ToObject(reply["message"].ToJson(), type));
            }
        }
    }
}
