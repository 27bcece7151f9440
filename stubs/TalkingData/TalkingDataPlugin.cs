// Stand-in for the TalkingData analytics SDK (TalkingDataPlugin): logs each call; events count only
// inside a started session, as the SDK reports nothing outside one.
using System.Collections.Generic;
using UnityEngine;

public enum TalkingDataAccountType
{
    ANONYMOUS
}

public static class TalkingDataPlugin
{
    private static string _appKey;
    private static string _accountId;

    public static void SetExceptionReportEnabled(bool enabled)
    {
        Debug.Log("[TalkingData] SetExceptionReportEnabled " + enabled);
    }

    public static void SessionStarted(string appKey, string channelId)
    {
        Debug.Log("[TalkingData] SessionStarted appKey=" + appKey + " channel=" + channelId);
        _appKey = appKey;
    }

    public static void SessionStoped()
    {
        Debug.Log("[TalkingData] SessionStoped");
        _appKey = null;
        _accountId = null;
    }

    public static void OnLogin(string accountId, TalkingDataAccountType type, string name)
    {
        if (Report("OnLogin " + accountId + " (" + type + ", " + name + ")"))
        {
            _accountId = accountId;
        }
    }

    public static void TrackEventWithParameters(string eventId, string label, Dictionary<string, object> parameters)
    {
        List<string> kv = new List<string>();
        foreach (KeyValuePair<string, object> p in parameters)
        {
            kv.Add(p.Key + "=" + p.Value);
        }
        Report("TrackEvent " + eventId + " label=" + label + " {" + string.Join(", ", kv) + "} account=" + _accountId);
    }

    private static bool Report(string what)
    {
        if (_appKey == null)
        {
            Debug.LogWarning("[TalkingData] no session, dropped: " + what);
            return false;
        }
        Debug.Log("[TalkingData] " + what);
        return true;
    }
}
