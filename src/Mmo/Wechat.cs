using System.Collections.Generic;
using WeChat;

namespace Mmo
{
    /// <summary>
    /// Sign-in with WeChat, step by step: each call answers through the listener.
    /// </summary>
    public interface IWechatClient
    {
        void Initialize(string appId, string appSecret);

        void SetListener(IWechatListener listener);

        /// <summary>
        /// Asks the user; OnAuthorizeResult gets the code.
        /// </summary>
        void Authorize();

        /// <summary>
        /// OnAccessToken gets accessToken, refreshToken, openid and unionid.
        /// </summary>
        void ExchangeAccessToken(string code);

        /// <summary>
        /// OnUserInfo gets openid, nickname, headimgurl and unionid.
        /// </summary>
        void GetUserInfo(string accessToken, string openid);
    }

    public interface IWechatListener
    {
        void OnAuthorizeResult(WechatResponse response);

        void OnAccessToken(WechatResponse response);

        void OnUserInfo(WechatResponse response);
    }

    /// <summary>
    /// One answer of WeChat; the fields the step does not give stay null.
    /// </summary>
    public class WechatResponse
    {
        public bool isSuccess;
        public string errorCode;
        public string errorMessage;
        public string code;
        public string accessToken;
        public string refreshToken;
        public string openid;
        public string unionid;
        public string nickname;
        public string headimgurl;

        public override string ToString()
        {
            return this.ToStringReflection();
        }
    }

    public static class WechatClientFactory
    {
        public static IWechatClient BuildWechatClient()
        {
            return new SdkWechatClient();
        }

        /// <summary>
        /// Drives the WeChat SDK and turns its answers into WechatResponses.
        /// </summary>
        private class SdkWechatClient : IWechatClient
        {
            private WXApi _api;
            private IWechatListener _listener;

            public void Initialize(string appId, string appSecret)
            {
                _api = new WXApi(appId, appSecret);
            }

            public void SetListener(IWechatListener listener)
            {
                _listener = listener;
            }

            public void Authorize()
            {
                _api.SendAuth("snsapi_userinfo", "mmo", data => _listener.OnAuthorizeResult(ToResponse(data)));
            }

            public void ExchangeAccessToken(string code)
            {
                _api.RequestAccessToken(code, data => _listener.OnAccessToken(ToResponse(data)));
            }

            public void GetUserInfo(string accessToken, string openid)
            {
                _api.RequestUserInfo(accessToken, openid, data => _listener.OnUserInfo(ToResponse(data)));
            }

            private static WechatResponse ToResponse(IDictionary<string, string> data)
            {
                string value;
                var get = new System.Func<string, string>(key => data.TryGetValue(key, out value) ? value : null);
                return new WechatResponse
                {
                    isSuccess = get("errcode") == null,
                    errorCode = get("errcode"),
                    errorMessage = get("errmsg"),
                    code = get("code"),
                    accessToken = get("access_token"),
                    refreshToken = get("refresh_token"),
                    openid = get("openid"),
                    unionid = get("unionid"),
                    nickname = get("nickname"),
                    headimgurl = get("headimgurl"),
                };
            }
        }
    }
}
