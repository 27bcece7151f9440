// Stand-in for the ReYun (Tracking) analytics SDK: logs each call; a login is reported only after init.
using UnityEngine;

public class ReYunSdk
{
    private string _appKey;

    public void init(string appKey, string channelId)
    {
        Debug.Log("[ReYun] init appKey=" + appKey + " channel=" + channelId);
        _appKey = appKey;
    }

    public void login(string accountId)
    {
        if (string.IsNullOrEmpty(_appKey))
        {
            Debug.LogWarning("[ReYun] login before init, dropped: " + accountId);
            return;
        }
        Debug.Log("[ReYun] login " + accountId);
    }
}
