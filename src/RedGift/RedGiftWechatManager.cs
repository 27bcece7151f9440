/*
 * Runs WeChat login in three asynchronous steps: authorize, exchange the returned code for an
 * access token, then fetch the user info. Each step is started from the callback of the one
 * before, on a nested listener. When the last step succeeds, the stored token and the profile go
 * into a CsAccountConnectSocial for provider "7", which is dispatched as SocialConnectReq for
 * RedGiftManager to send. A failed step only logs the response and ends the chain with no event.
 */
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using UnityEngine;

namespace RedGift
{
    public class RedGiftWechatManager
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject] public IEnvironment environment { get; set; }

        private IWechatClient _wechatClient;
        private RedGiftWechatListener _listener;

        private WechatResponse _accessToken;
        private WechatResponse _userInfo;

        [PostConstruct]
        public void Initialize()
        {
            // The client is built and configured from the social.wechat settings before the
            // listener is attached, so Authorize works only after Initialize has run.
            _wechatClient = WechatClientFactory.BuildWechatClient();
            string appId = environment["social.wechat.app-id"];
            string appSecret = environment["social.wechat.app-secret"];
            _wechatClient.Initialize(appId, appSecret);
            _listener = new RedGiftWechatListener(this);
            _wechatClient.SetListener(_listener);
        }

        public void Authorize()
        {
            _wechatClient.Authorize();
        }

        /// <summary>
        /// The listener is nested so it can reach the manager's private client and the cached
        /// responses.
        /// </summary>
        private class RedGiftWechatListener : IWechatListener
        {
            private RedGiftWechatManager _manager;

            public RedGiftWechatListener(RedGiftWechatManager manager)
            {
                this._manager = manager;
            }

            public void OnAuthorizeResult(WechatResponse response)
            {
                Debug.Log(string.Format("RedGift Wechat OnAuthorizeResult ${0}", response));
                if (!response.isSuccess)
                {
                    return;
                }

                _manager._wechatClient.ExchangeAccessToken(response.code);
            }

            public void OnAccessToken(WechatResponse response)
            {
                Debug.Log(string.Format("RedGift Wechat OnAccessToken ${0}", response));
                if (!response.isSuccess)
                {
                    return;
                }

                // The response is kept because OnUserInfo later reads its access and refresh
                // tokens.
                _manager._accessToken = response;
                _manager._wechatClient.GetUserInfo(response.accessToken, response.openid);
            }

            public void OnUserInfo(WechatResponse response)
            {
                Debug.Log(string.Format("RedGift Wechat OnUserInfo ${0}", response));
                if (!response.isSuccess)
                {
                    return;
                }

                _manager._userInfo = response;

                CsAccountConnectSocial connectSocial = new CsAccountConnectSocial();
                // "7" is the key RedGiftManager looks up to find the WeChat connection.
                connectSocial.providerId = "7";
                // The token response stored in OnAccessToken is combined with this user-info
                // response.
                connectSocial.accessToken = _manager._accessToken.accessToken;
                connectSocial.refreshToken = _manager._accessToken.refreshToken;

                connectSocial.providerUserId = _manager._userInfo.openid;
                connectSocial.nickname = _manager._userInfo.nickname;
                connectSocial.imageUrl = _manager._userInfo.headimgurl;
                connectSocial.unionId = _manager._userInfo.unionid;
                _manager.dispatcher.Dispatch(RedGiftEvents.SocialConnectReq, connectSocial);
            }
        }
    }
}
