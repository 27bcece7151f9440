/*
 * Bridges analytics calls to a static Java class through Unity's JNI wrappers. The constructor
 * binds the class. onInitSDK passes the application context along with the id and channel, and the
 * other calls invoke static Java methods by name. Purchase events are dropped until onInitSDK has
 * run, but login events are forwarded whether or not it has run.
 */
using UnityEngine;

internal class AppLogSdkAndroid : AppLogSdkOperations {

    private bool _initialized;

    private AndroidJavaObject _appLogAndroidProxy;

    public AppLogSdkAndroid() {
        _appLogAndroidProxy = CreateAppLogAndroidProxy();
    }

    public void onInitSDK(string aid, string channelID) {
        _appLogAndroidProxy.CallStatic("initSdk", getAndroidContext(), aid, channelID);
        _initialized = true;
    }

    public void onLogin(string id) {
        _appLogAndroidProxy.CallStatic("onEventLogin", new object[] { id });
    }

    public void onEventPurchase(string contentType, string contentName,
        string contentId, int contentNumber, string paymentChannel, int currencyAmount) {

        if (!_initialized) {
            return;
        }
        _appLogAndroidProxy.CallStatic("onEventPurchase", new object[] {contentType, contentName,
            contentId, contentNumber, paymentChannel, currencyAmount});
    }

    /// <summary>
    /// Calls the Java getMetaData with the application context and the key, and returns its string
    /// result as is.
    /// </summary>
    string getMetaData(string metaKey) {
        return _appLogAndroidProxy.CallStatic<string>("getMetaData", getAndroidContext(), metaKey);
    }

    private AndroidJavaObject CreateAppLogAndroidProxy() {
        // AndroidJavaClass derives from AndroidJavaObject, so the class handle can be stored in
        // this field and used for CallStatic.
        return new AndroidJavaClass("com.obririo.sdk.AppLogSDK.AppLogSDK");
    }

    /// <summary>
    /// Looks up UnityPlayer.currentActivity on each call and returns its application context, not
    /// the activity itself.
    /// </summary>
    private AndroidJavaObject getAndroidContext() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        return context;
    }
}
