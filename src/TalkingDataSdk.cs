/*
 * Starts a TalkingData session with exception reporting enabled, tracks single key-value events
 * and ends the session on Destroy.
 */
using Mmo;
using UnityEngine;
using System.Collections.Generic;

public class TalkingDataSdk : SdkLike {
    public void Init(string appKey, string channelId) {
        Debug.Log("[TalkingDataSdk] Init");
        TalkingDataPlugin.SetExceptionReportEnabled(true);
        TalkingDataPlugin.SessionStarted(appKey, channelId);
    }

    /// <summary>
    /// The action id is passed as both the event id and the label, along with a one-entry parameter
    /// map.
    /// </summary>
    public void TrackEventKeyValue(string action_id, string key, string value) {
        Dictionary<string, object> kv = new Dictionary<string, object>();
        kv.Add(key, value);
        TalkingDataPlugin.TrackEventWithParameters(action_id, action_id, kv);
    }

    public void Destroy() {
        TalkingDataPlugin.SessionStoped();
        Debug.Log("[TalkingDataSdk] onDestroy");
    }
}
