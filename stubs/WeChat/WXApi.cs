// Stand-in for the WeChat open SDK (sign-in with WeChat): logs each call and answers through the
// callback as the SDK and WeChat's OAuth API do. Authorize hands out a one-time code, the code and
// app secret buy an access token with the user's openid, the token buys the user's info. The user
// is this machine's account: its openid is derived from the app id and user name, the codes and
// tokens from what they were issued for. Each answer is a map of the fields WeChat returns
// (errcode/errmsg on failure).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace WeChat
{
    public class WXApi
    {
        private readonly string _appId;
        private readonly string _appSecret;
        private readonly string _user = Environment.UserName;
        private int _authCount;
        private readonly HashSet<string> _codes = new HashSet<string>();
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();

        public WXApi(string appId, string appSecret)
        {
            Debug.Log("[WeChat] register app " + appId);
            _appId = appId;
            _appSecret = appSecret;
        }

        private string OpenId
        {
            get { return "o" + Hash(_appId + "/" + _user); }
        }

        /// <summary>
        /// snsapi_userinfo authorization: code and state, or errcode -6 without an app id.
        /// </summary>
        public void SendAuth(string scope, string state, Action<IDictionary<string, string>> callback)
        {
            Debug.Log("[WeChat] SendAuth scope=" + scope + " state=" + state);
            if (string.IsNullOrEmpty(_appId))
            {
                callback(Error(-6, "app not registered"));
                return;
            }

            var code = Hash(_appId + "/" + OpenId + "/" + (++_authCount));
            _codes.Add(code);
            callback(new Dictionary<string, string> {{"code", code}, {"state", state}});
        }

        /// <summary>
        /// sns/oauth2/access_token: a code is good once, and only with the app's secret.
        /// </summary>
        public void RequestAccessToken(string code, Action<IDictionary<string, string>> callback)
        {
            Debug.Log("[WeChat] access_token code=" + code);
            if (code == null || !_codes.Remove(code) || string.IsNullOrEmpty(_appSecret))
            {
                callback(Error(40029, "invalid code"));
                return;
            }

            var token = Hash(code + "/" + _appSecret);
            _tokens[token] = OpenId;
            callback(new Dictionary<string, string>
            {
                {"access_token", token}, {"expires_in", "7200"}, {"refresh_token", Hash(token)},
                {"openid", OpenId}, {"scope", "snsapi_userinfo"}, {"unionid", UnionId()},
            });
        }

        /// <summary>
        /// sns/userinfo: the token must have been issued for that openid.
        /// </summary>
        public void RequestUserInfo(string accessToken, string openid, Action<IDictionary<string, string>> callback)
        {
            Debug.Log("[WeChat] userinfo openid=" + openid);
            string owner;
            if (accessToken == null || !_tokens.TryGetValue(accessToken, out owner) || owner != openid)
            {
                callback(Error(40001, "invalid credential, access_token is invalid"));
                return;
            }

            callback(new Dictionary<string, string>
            {
                {"openid", openid}, {"nickname", _user}, {"sex", "0"},
                {"headimgurl", "https://thirdwx.qlogo.cn/mmopen/" + openid + "/132"}, {"unionid", UnionId()},
            });
        }

        /// <summary>
        /// The same for every app of one developer: the user alone.
        /// </summary>
        private string UnionId()
        {
            return "u" + Hash(_user);
        }

        private static IDictionary<string, string> Error(int code, string message)
        {
            Debug.Log("[WeChat] error " + code + " " + message);
            return new Dictionary<string, string> {{"errcode", code.ToString()}, {"errmsg", message}};
        }

        private static string Hash(string text)
        {
            var bytes = SHA256.HashData(Encoding.UTF8.GetBytes(text));
            return Convert.ToHexString(bytes, 0, 14).ToLowerInvariant();
        }
    }
}
