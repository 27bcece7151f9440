/*
 * Forwards SDK initialization, login and purchase-event calls to a platform implementation that
 * the constructor picks once. Android gets the Java bridge and every other platform gets an
 * implementation with empty methods.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AppLogSdk : SdkLike {
    private AppLogSdkOperations _operations;

    public AppLogSdk() {
        // The check runs only at construction, so on non-Android platforms every later call does
        // nothing instead of failing.
        if (Application.platform == RuntimePlatform.Android) {
            _operations = new AppLogSdkAndroid();
        } else {
            _operations = new AppLogSdkNull();
        }
    }
    
    public void onInitSDK(string aid, string channelID) {
        _operations.onInitSDK(aid, channelID);
    }

    public void onLogin(string id) {
        _operations.onLogin(id);
    }

    public void onEventPurchase(string contentType, string contentName,
        string contentId, int contentNumber, string paymentChannel, int currencyAmount) {
        _operations.onEventPurchase(contentType, contentName, contentId, contentNumber, paymentChannel, currencyAmount);
    }
}
