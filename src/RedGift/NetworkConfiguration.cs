/*
 * Registers the networking pieces in the injection context: a two-way opcode map, a named message
 * dispatcher, and singleton HTTP service, message handler and sender. InstantiateBeans then
 * chooses the server URL, writes it into the HTTP service and creates the handler at once.
 * DoContextConfig must run before anything resolves these types.
 */
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;


namespace RedGift
{
    public class NetworkConfiguration
    {
        private static readonly string Test001Url = "http://10.5.19.251/api/messages";
        private static readonly string TestUrl = "https://ball2k-test.example/api/messages";
        private static readonly string ProdUrl = "https://ball2k.example/api/messages";

        public void DoContextConfig(MVCSContext context)
        {
            TwoWayMessageMapping messageMapping = newTwoWayMessageMapping();
            context.injectionBinder.Bind<TwoWayMessageMapping>().ToValue(messageMapping);
            // This is a named binding, so an injection point gets this dispatcher only if it asks
            // for MESSAGE_DISPATCHER. Otherwise it gets the context dispatcher.
            context.injectionBinder.Bind<IEventDispatcher>().To<EventDispatcher>().ToSingleton().ToName(RedGiftContextKeys.MESSAGE_DISPATCHER);
            context.injectionBinder.Bind<IGameHttpService>().To<GameHttpService>().ToSingleton();
            context.injectionBinder.Bind<Ball2kMessageHandler>().ToSingleton();
            context.injectionBinder.Bind<Ball2kMessageSender>().ToSingleton();
            InstantiateBeans(context);
        }

        public void InstantiateBeans(MVCSContext context)
        {
            // Debug builds use the test server and release builds use production. The environment
            // override that follows can replace either one.
            string url = ProdUrl;
            if (Debug.isDebugBuild)
            {
                url = TestUrl;
            }
            else
            {
                url = ProdUrl;
            }
            // The setting red-gift.service-url, when set, points the service at another server.
            url = Mmo.Env.Get("red-gift.service-url") ?? url;
            ((GameHttpService)context.injectionBinder.GetInstance<IGameHttpService>()).ServiceUrl = url;
            // The handler is resolved only so that the singleton is built now, during
            // configuration, instead of at its first injection. The cast on the line above needs
            // IGameHttpService bound to GameHttpService, or it throws.
            context.injectionBinder.GetInstance<Ball2kMessageHandler>();
        }

        /// <summary>
        /// Each opcode gets a client-to-server type and a server-to-client type. A repeated opcode
        /// or type in one direction is dropped with a warning by MessageMapping.
        /// </summary>
        private TwoWayMessageMapping newTwoWayMessageMapping()
        {
            TwoWayMessageMapping mapping = new TwoWayMessageMapping();
            mapping.AddMapping(MessageTypeEnum.account_signInSocial, typeof(CsAccountSignInSocial), typeof(ScAccountSignInSocial));
            mapping.AddMapping(MessageTypeEnum.account_connectSocial, typeof(CsAccountConnectSocial), typeof(ScAccountConnectSocial));
            mapping.AddMapping(MessageTypeEnum.account_getSocialConnections, typeof(CsAccountGetSocialConnections), typeof(ScAccountGetSocialConnections));
            mapping.AddMapping(MessageTypeEnum.system_keepAlive, typeof(CsSystemKeepAlive), typeof(ScSystemKeepAlive));
            // system_error has only a server type. MessageMapping skips the null client type, so
            // the client map has no entry for this opcode.
            mapping.AddMapping(MessageTypeEnum.system_error, null, typeof(ScSystemError));
            mapping.AddMapping(MessageTypeEnum.system_clientReport, typeof(CsSystemClientReport), typeof(ScSystemClientReport));
            mapping.AddMapping(MessageTypeEnum.redQuest_getQuestBag, typeof(CsRedGiftBag), typeof(ScRedGiftBag));
            mapping.AddMapping(MessageTypeEnum.redQuest_getQuestState, typeof(CsRedGiftQuestState), typeof(ScRedGiftQuestState));
            mapping.AddMapping(MessageTypeEnum.redQuest_claimQuestReward, typeof(CsRedGiftOpenReward), typeof(ScRedGiftOpenReward));
            mapping.AddMapping(MessageTypeEnum.redQuest_exchangeGem, typeof(CsRedGiftExchange), typeof(ScRedGiftExchange));
            mapping.AddMapping(MessageTypeEnum.redQuest_getExchangeOrders, typeof(CsRedGiftExchangeHistory), typeof(ScRedGiftExchangeHistory));
            mapping.AddMapping(MessageTypeEnum.system_getGameOptionValue, typeof(CsSystemOptionValue), typeof(ScSystemOptionValue));
            mapping.AddMapping(MessageTypeEnum.system_getGpvGameOptions, typeof(CsSystemGetGpvGameOptions), typeof(ScSystemGetGpvGameOptions));
            return mapping;
        }
    }
}
