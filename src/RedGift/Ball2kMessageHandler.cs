/*
 * Routes each decoded server message from the message dispatcher, which is keyed by Sc type, to a
 * RedGiftEvents dispatch on the context dispatcher. Most types are forwarded with the message as
 * data. Sign-in first stores the token in AccessTokenHolder, which GameHttpService puts into the
 * body of each later request. Every reply that carries a bag is unwrapped into a BagInfo event.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace RedGift
{
    /// <summary>
    /// Turns server messages from the message dispatcher into RedGiftEvents on the context
    /// dispatcher, and keeps the access token of a sign-in.
    /// </summary>
    public class Ball2kMessageHandler
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)] public IEventDispatcher dispatcher { get; set; }

        [Inject(RedGiftContextKeys.MESSAGE_DISPATCHER)] public IEventDispatcher messageDispatcher { get; set; }

        /// <summary>
        /// Runs after injection, so both dispatchers are set when the listeners are added.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            messageDispatcher.AddListener(typeof(ScAccountSignInSocial), OnSignIn);
            messageDispatcher.AddListener(typeof(ScAccountConnectSocial), e => Forward(RedGiftEvents.SocialConnectResult, e));
            messageDispatcher.AddListener(typeof(ScAccountGetSocialConnections), e => Forward(RedGiftEvents.SocialUserConnections, e));
            messageDispatcher.AddListener(typeof(ScRedGiftQuestState), e => Forward(RedGiftEvents.QuestState, e));
            messageDispatcher.AddListener(typeof(ScRedGiftExchangeHistory), e => Forward(RedGiftEvents.ExchangeHistory, e));
            messageDispatcher.AddListener(typeof(ScSystemGetGpvGameOptions), e => Forward(RedGiftEvents.GpvGameOptions, e));
            // Both replies carry a bag and go through DispatchBag, which drops a null one.
            messageDispatcher.AddListener(typeof(ScRedGiftBag), e => DispatchBag(((ScRedGiftBag)e.data).bag));
            messageDispatcher.AddListener(typeof(ScRedGiftOpenReward), e => DispatchBag(((ScRedGiftOpenReward)e.data).bag));
            messageDispatcher.AddListener(typeof(ScRedGiftExchange), OnExchange);
            messageDispatcher.AddListener(typeof(ScSystemError), OnError);
        }

        private void Forward(RedGiftEvents type, IEvent e)
        {
            // Passes the Sc object held in e.data, not the event itself.
            dispatcher.Dispatch(type, e.data);
        }

        private void OnSignIn(IEvent e)
        {
            ScAccountSignInSocial sc = (ScAccountSignInSocial)e.data;
            // Stored before SignInSuccess goes out, so a request sent by a listener of that event
            // already carries the new token.
            AccessTokenHolder.accessToken = sc.accessToken;
            Debug.LogFormat("[RedGift] signed in as {0}", sc.accountId);
            dispatcher.Dispatch(RedGiftEvents.SignInSuccess, sc);
        }

        private void DispatchBag(PsRedGiftBag bag)
        {
            if (bag != null)
            {
                dispatcher.Dispatch(RedGiftEvents.BagInfo, bag);
            }
        }

        private void OnExchange(IEvent e)
        {
            ScRedGiftExchange sc = (ScRedGiftExchange)e.data;
            // Only resultCode 0 brings the notice and a history refresh. The bag below is
            // dispatched either way, so the balance also updates after a refused exchange.
            if (sc.resultCode == 0)
            {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_success);
                dispatcher.Dispatch(RedGiftEvents.ExchangeHistoryReq);
            }
            DispatchBag(sc.bag);
        }

        /// <summary>
        /// Shows the server's message; an error on a request made without a valid sign-in drops
        /// the token, so the next tick signs in again.
        /// </summary>
        private void OnError(IEvent e)
        {
            ScSystemError sc = (ScSystemError)e.data;
            Debug.LogWarningFormat("[RedGift] server error {0}: {1}", sc.errorCode, sc.errorMessage);
            if (sc.errorCode == 401)
            {
                AccessTokenHolder.accessToken = null;
            }
            // The notice goes out for every error, 401 included.
            dispatcher.Dispatch(RedGiftEvents.Notice, sc.errorMessage);
        }
    }
}
