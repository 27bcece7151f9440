/*
 * MonoBehaviour standing in for ad UI. It wraps three inspector-assigned GameObjects in
 * BaseAdsView helpers and hides them all on Awake. Rewarded and interstitial both reuse the
 * Rewarded object: they set a label and run a coroutine countdown that hides it when it ends.
 * Native and banner objects are shown and then positioned from a Rect as insets from their
 * parent's left and top edges.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

internal class BaseAdsView
{
    public GameObject gameObject;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

internal class RewardedView : BaseAdsView
{
}

internal class NativeAdView : BaseAdsView
{
}

internal class BannerAdView : BaseAdsView
{
}

public class DemoAdsView : MonoBehaviour
{
    public GameObject Rewarded;
    public GameObject NativeAd;
    public GameObject BannerAd;
    public Text VideoText;
    public Text CountDownText;

    /// <summary>
    /// Whole seconds, taken from DemoAdsService so the countdown ends close to when the service
    /// fires its reward.
    /// </summary>
    private readonly int _totalCountDownTime = DemoAdsService.RewardedShowTime;
    private float _countDownTime;
    private bool _playing;

    private RewardedView _rewardedView;
    private NativeAdView _nativeAdView;
    private BannerAdView _bannerAdView;

    private void Awake()
    {
        _rewardedView = new RewardedView
        {
            gameObject = Rewarded
        };
        
        _nativeAdView = new NativeAdView
        {
            gameObject = NativeAd
        };
        
        _bannerAdView = new BannerAdView
        {
            gameObject = BannerAd
        };

        // All three panels start hidden. The inspector fields must be assigned before Awake, or
        // SetActive here throws.
        _rewardedView.Hide();
        _nativeAdView.Hide();
        _bannerAdView.Hide();
    }

    public void ShowRewarded()
    {
        VideoText.text = "激励广告播放中...";
        _rewardedView.Show();
        StartCountDown();
    }

    public void ShowInterstitialAd()
    {
        VideoText.text = "插屏广告播放中...";
        _rewardedView.Show();
        StartCountDown();
    }

    private void StartCountDown()
    {
        // A new call resets this shared field; a coroutine still running from an earlier call
        // keeps decrementing it too.
        _countDownTime = _totalCountDownTime;
        StartCoroutine(CountDownTick());
    }

    private IEnumerator CountDownTick()
    {
        // With a total of 1 it shows "1", waits one second, drops to 0 and hides the panel. A
        // total of 0 hides it at once.
        while (_countDownTime > 0)
        {
            CountDownText.text = _countDownTime.ToString();
            yield return new WaitForSeconds(1);
            _countDownTime -= 1;
        }

        _rewardedView.Hide();
    }

    public void ShowNativeAd(Rect targetRect)
    {
        _nativeAdView.Show();
        var rectTransform = NativeAd.GetComponent<RectTransform>();
        // The left inset sets x and width and the top inset sets y and height, so y is measured
        // down from the parent's top edge.
        rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, targetRect.x, targetRect.width);
        rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, targetRect.y, targetRect.height);
    }

    public void CloseNativeAd()
    {
        _nativeAdView.Hide();
    }

    public void ShowBannerAd(Rect targetRect)
    {
        _bannerAdView.Show();
        var rectTransform = _bannerAdView.gameObject.GetComponent<RectTransform>();
        rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, targetRect.x, targetRect.width);
        rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, targetRect.y, targetRect.height);
    }
}
