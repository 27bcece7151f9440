/*
 * Reports activation, login, ad-show and ad-click events to HTTP log endpoints as GET requests.
 * Each report builds a parameter dictionary and signs it: activation and login hash the key, site
 * and timestamp, while ad events hash the sorted parameters wrapped in site and key. The
 * dictionary then goes to a coroutine that appends it as a URL-encoded query and sends it. The
 * device identity comes from the telephony device id, with a fallback to GameUtils.GetDeviceID
 * when that call throws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security.Cryptography;

public class Play800Sdk : SdkLike
{
    private static string LOG_API_URL = "http://data.play800.cn/sdklog/";
    private static string AD_API_URL = "http://data.sollevik.com/log/";
    /// <summary>
    /// These ad-type codes are sent as link_type and mapped to a code id by getCodeId.
    /// SdkManager.ToPlay800AdType chooses among them.
    /// </summary>
    public static string AD_TYPE_NATIVE = "1";
    public static string AD_TYPE_REWARD = "2";
    public static string AD_TYPE_SPLASH = "4";
    public static string AD_TYPE_INTERSTITIAL = "5";
    public static string AD_TYPE_BANNER = "6";


    /// <summary>
    /// SITE and KEY are mixed into every signature. Only SITE is also sent as a plain parameter.
    /// </summary>
    private static string SITE = "YOUR_PLAY800_SITE";
    private static string KEY = "YOUR_PLAY800_KEY";
    private static string SID = "1";
    private static string GID = "YOUR_PLAY800_GID";

    /// <summary>
    /// Per-ad-type code ids that getCodeId returns and that are sent as link_code.
    /// </summary>
    private string csj_banner_id = "YOUR_CSJ_BANNER_ID";
    private string csj_native_id = "YOUR_CSJ_NATIVE_ID";
    private string csj_splash_id = "YOUR_CSJ_SPLASH_ID";
    private string csj_interstitial_id = "YOUR_CSJ_INTERSTITIAL_ID";
    private string csj_reward_id = "YOUR_CSJ_REWARD_ID";


    /// <summary>
    /// Init only sends the activation log. SdkManager calls SendActivateLog directly instead of
    /// Init.
    /// </summary>
    public void Init()
    {
        SendActivateLog();
    }

    /// <summary>
    /// The using blocks dispose the UnityPlayer class handle and the activity handle on return. The
    /// returned context is a separate handle that the caller disposes, as GetImei does with its
    /// using declaration.
    /// </summary>
    public static AndroidJavaObject getApplicationContext()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            }
        }
    }


    /// <summary>
    /// Asks TelephonyManager.getDeviceId through JNI. Any exception, such as a Java
    /// SecurityException when the phone-state permission is missing, is logged and the GameUtils
    /// device id is returned instead. The JNI work repeats on every report that includes a device
    /// field.
    /// </summary>
    public string GetImei()
    {
        try
        {
            using AndroidJavaObject context = getApplicationContext();

            using (AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context"))
            {
                String telephonyService = contextClass.GetStatic<String>("TELEPHONY_SERVICE"); //"phone"                
                using AndroidJavaObject telephonyManager = context.Call<AndroidJavaObject>("getSystemService", telephonyService);
                string device = telephonyManager.Call<string>("getDeviceId");
                Debug.Log(device);
                return device;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }

        return GameUtils.GetDeviceID();
    }

    public string getAID()
    {
        return "YOUR_PLAY800_AID";
    }

    /// <summary>
    /// Sorts the keys with the default string comparer and joins them as key=value pairs separated
    /// by &amp;. It then wraps the result between SITE and KEY and returns its MD5 from GameUtils.
    /// For example, {b:2, a:1} hashes SITE+"a=1&amp;b=2"+KEY. Values are not URL-encoded here,
    /// unlike in the query that is sent.
    /// </summary>
    private string GetAdSign(System.Collections.Generic.Dictionary<string, string> parameters)
    {
        System.Collections.Generic.List<string> paramSort = new System.Collections.Generic.List<string>();
        paramSort.AddRange(parameters.Keys);
        paramSort.Sort();

        string sign = "";
        for (int i = 0; i < paramSort.Count; i++)
        {
            string key = paramSort[i];
            sign += key + "=" + parameters[key] + "&";
        }

        // Drops the trailing & that the loop leaves. This relies on the dictionary being
        // non-empty, which holds for both callers.
        sign = sign.Substring(0, sign.Length - 1);
        Debug.Log(sign);
        sign = SITE + sign + KEY;

        return GameUtils.Md5Encrypt(sign);
    }

    /// <summary>
    /// Unknown types return an empty link code. Equals is called on the constant, so a null adType
    /// also gets the empty code without throwing.
    /// </summary>
    private string getCodeId(string adType)
    {
        if (AD_TYPE_BANNER.Equals(adType))
        {
            return csj_banner_id;
        }
        else if (AD_TYPE_NATIVE.Equals(adType))
        {
            return csj_native_id;
        }
        else if (AD_TYPE_INTERSTITIAL.Equals(adType))
        {
            return csj_interstitial_id;
        }
        else if (AD_TYPE_REWARD.Equals(adType))
        {
            return csj_reward_id;
        }
        else if (AD_TYPE_SPLASH.Equals(adType))
        {
            return csj_splash_id;
        }

        return "";
    }

    /// <summary>
    /// Collects the report fields, signs them, adds sign last and sends the request to advShow.
    /// SendAdClick differs only in the endpoint name.
    /// </summary>
    public void SendAdShow(string adType)
    {
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("aid", getAID());
        parameters.Add("sid", SID);
        parameters.Add("uid", GameUtils.GetDeviceID());
        parameters.Add("device", GetImei());
        parameters.Add("device_type", "android");
        parameters.Add("ip", "127.0.0.1");
        parameters.Add("link_type", adType);
        // Converts milliseconds to whole seconds by integer division, so 12345678 ms gives 12345.
        parameters.Add("time", "" + GameUtils.CurrentTimeMillis() / 1000);
        parameters.Add("site", SITE);
        parameters.Add("channel", "csj");
        parameters.Add("link_code", getCodeId(adType));

        // The signature is computed before sign is added, so sign is never part of its own hash.
        string sign = GetAdSign(parameters);
        parameters.Add("sign", sign);

        SendHttpRequest(AD_API_URL + "advShow", parameters);
    }

    public void SendAdClick(string adType)
    {
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("aid", getAID());
        parameters.Add("sid", SID);
        parameters.Add("uid", GameUtils.GetDeviceID());
        parameters.Add("device", GetImei());
        parameters.Add("device_type", "android");
        parameters.Add("ip", "127.0.0.1");
        parameters.Add("link_type", adType);
        parameters.Add("time", "" + GameUtils.CurrentTimeMillis() / 1000);
        parameters.Add("site", SITE);
        parameters.Add("channel", "csj");
        parameters.Add("link_code", getCodeId(adType));

        string sign = GetAdSign(parameters);
        parameters.Add("sign", sign);

        SendHttpRequest(AD_API_URL + "advClick", parameters);
    }

    /// <summary>
    /// String concatenation runs left to right, so the timestamp is appended twice as text. For
    /// example, time 1000 hashes KEY+"WX"+SITE+"WX"+"10001000". The same time value is then sent as
    /// the time parameter.
    /// </summary>
    public void SendActivateLog()
    {
        long time = GameUtils.CurrentTimeMillis() / 1000;
        string sign = GameUtils.Md5Encrypt(KEY + "WX" + SITE + "WX" + time + time);

        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("site", SITE);
        parameters.Add("aid", getAID());
        parameters.Add("time", "" + time);
        parameters.Add("sign", sign);
        parameters.Add("device", GetImei());
        parameters.Add("ip", "127.0.0.1");
        //以上是固有参数
        parameters.Add("modeltype", "android"); //设备平台 Android or ios

        SendHttpRequest(LOG_API_URL + "activate_log", parameters);
    }

    /// <summary>
    /// Signs the request the same way as SendActivateLog, then adds the device id as uid, gid and
    /// sid, empty role fields, level 0 and device details.
    /// </summary>
    public void SendLoginLog()
    {
        long time = GameUtils.CurrentTimeMillis() / 1000;
        string sign = GameUtils.Md5Encrypt(KEY + "WX" + SITE + "WX" + time + time);

        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        parameters.Add("site", SITE);
        parameters.Add("aid", getAID());
        parameters.Add("time", "" + time);
        parameters.Add("sign", sign);
        parameters.Add("device", GetImei());
        parameters.Add("ip", "127.0.0.1");
        //此处视接入情况传入uid，也可为空 静默登录 匿名登录 强登录 登出 可选其一 , 没有则传入空字符串 
        parameters.Add("uid", GameUtils.GetDeviceID());
        //以上是固有参数
        parameters.Add("gid", GID);
        parameters.Add("sid", SID);
        //选填，如果接入游戏登录流程中已可获取可传入 
        parameters.Add("roleid", "");
        parameters.Add("rolename", "");
        parameters.Add("level", "0");
        parameters.Add("device_model", SystemInfo.deviceModel); //设备类型 
        // Resolution as width*height in pixels, for example 1080*1920.
        parameters.Add("device_resolution", Screen.width + "*" + Screen.height); // 设备分辨率
        // Sends the NetworkReachability enum name, such as NotReachable or
        // ReachableViaLocalAreaNetwork.
        parameters.Add("device_net", Application.internetReachability.ToString());//设备网络状态 
        parameters.Add("modeltype", "android"); //设备平台 Android or ios

        SendHttpRequest(LOG_API_URL + "login_log", parameters);
    }

    /// <summary>
    /// Starts the request as a coroutine through AsyncTaskUtils. The caller returns before the
    /// request completes, and no result or error comes back to it.
    /// </summary>
    private void SendHttpRequest(string url, System.Collections.Generic.Dictionary<string, string> parameters)
    {
        AsyncTaskUtils.StartCoroutine(_SendHttpRequest(url, parameters));
    }

    /// <summary>
    /// Builds url?k=v&amp;k=v in dictionary enumeration order, escaping only the values with
    /// Uri.EscapeDataString. A null or empty dictionary sends the bare URL.
    /// </summary>
    private IEnumerator _SendHttpRequest(string url, System.Collections.Generic.Dictionary<string, string> parameters)
    {
        if (parameters != null && parameters.Count > 0)
        {
            url += "?";
            foreach (System.Collections.Generic.KeyValuePair<string, string> val in parameters)
            {
                url += val.Key + "=" + Uri.EscapeDataString(val.Value) + "&";
            }
            url = url.Substring(0, url.Length - 1);
        }

        Debug.Log("send play800 request:" + url);
        using (UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(url))
        {
            // Yielding the send operation resumes the coroutine once the request finishes or
            // fails. The response text is only logged, and the using block disposes the request
            // afterwards.
            yield return request.SendWebRequest();
            Debug.Log("response:" + request.downloadHandler.text);
        }
    }

}
