/*
 * Immutable record of one ad action: the object that asked for the ad, the ad format and what
 * happened. Given only a source, it describes a rewarded video that paid out.
 */
using Mmo;

public class AdsEvent
{
    private readonly AdsShowType _showType;
    private readonly AdsActionType _actionType;
    private readonly object _eventSource;

    public AdsEvent(object eventSource, AdsShowType showType = AdsShowType.RewardedVideo, AdsActionType actionType = AdsActionType.Rewarded)
    {
        _showType = showType;
        _actionType = actionType;
        _eventSource = eventSource;
    }

    public AdsShowType ShowType => _showType;

    public AdsActionType ActionType => _actionType;

    public object EventSource => _eventSource;

    /// <summary>
    /// Each of the four Is* flags compares only the show type; read ActionType to tell shown,
    /// clicked, rewarded or closed apart.
    /// </summary>
    public bool IsRewardedVideo => _showType == AdsShowType.RewardedVideo;

    public bool IsBannerAd => _showType == AdsShowType.BannerAd;

    public bool IsInterstitialAd => _showType == AdsShowType.InterstitialAd;

    public bool IsNativeAd => _showType == AdsShowType.NativeAd;

    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
