/*
 * Gives every operation an empty body, so callers can invoke it unconditionally on non-Android
 * platforms.
 */
using UnityEngine;

internal class AppLogSdkNull : AppLogSdkOperations {
    public void onInitSDK(string aid, string channelID) {}

    public void onLogin(string id) {}

    public void onEventPurchase(string contentType, string contentName,
        string contentId, int contentNumber, string paymentChannel, int currencyAmount) {}
}
