/// <summary>
/// Marks an analytics or reporting SDK wrapper kept by SdkManager.
/// </summary>
public interface SdkLike
{
}

/// <summary>
/// The calls AppLogSdk forwards to its platform implementation.
/// </summary>
public interface AppLogSdkOperations
{
    void onInitSDK(string aid, string channelID);

    void onLogin(string id);

    void onEventPurchase(string contentType, string contentName,
        string contentId, int contentNumber, string paymentChannel, int currencyAmount);
}
