/// <summary>
/// Ad formats the service can show, one per Show method on AdsServiceLike.
/// </summary>
public enum AdsShowType {
    RewardedVideo,
    InterstitialAd,
    BannerAd,
    NativeAd
}
