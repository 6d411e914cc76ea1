/*
 * Wraps AdMob banner, interstitial and rewarded ads behind a persistent singleton. Initialize
 * preloads one interstitial and one rewarded ad. An interstitial is shown only if it has loaded;
 * otherwise the close callback runs at once. When it closes, a new one is loaded and then the
 * callback runs. ShowRewardBasedVideo shows a loaded rewarded ad at once, or else reloads and
 * shows it when the load finishes. It reports Rewarded if the reward came before the close, Closed
 * if not, and Failed if that pending load fails. Only one callback of each kind is kept, so a new
 * call replaces the last one.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobMediationManager : MonoBehaviour
{
    static AdMobMediationManager _instance;

    public enum AdsResult
    {
        Rewarded,
        Closed,
        Failed
    }

    public bool isPlayInterstitial;

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardedAd rewardedAd;

    Action onInterstitialClose;
    Action<AdsResult, string> onRewardedResult;
    bool isShowRewardedOnLoad;
    bool isRewarded;

    public static AdMobMediationManager Instance
    {
        get
        {
            if(null == _instance)
            {
                // I don't have an instance in memory
                // Check if there isn't one in the scene. I could have accidentally made a prefab for it.
                _instance = FindObjectOfType<AdMobMediationManager>();
                if (!_instance)
                {
                    // If not, instantiate on and mark it as never destroy.
                    GameObject o = new GameObject();
                    o.name = "AdMobMediationManager";
                    _instance = o.AddComponent(typeof(AdMobMediationManager)) as AdMobMediationManager;
                    DontDestroyOnLoad(o);
                }
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        LoadInterstitial();
        LoadRewarded();
    }

#region Banner
    public void LoadBanner()
    {
        RequestBanner(AdSize.Banner);
    }

    public void RequestMiddleBanner()
    {
        RequestBanner(AdSize.MediumRectangle);
    }

    void RequestBanner(AdSize size)
    {
        // Destroys the old banner first, so that only one banner exists at a time.
        DestroyBanner();
        bannerView = new BannerView(size);
        bannerView.LoadAd(new AdRequest());
    }

    public void HideBanner()
    {
        if (null != bannerView)
            bannerView.Hide();
    }

    public void DestroyBanner()
    {
        if (null != bannerView)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }
#endregion

#region Interstitial
    public void LoadInterstitial()
    {
        if (null != interstitial)
            interstitial.Destroy();
        interstitial = new InterstitialAd();
        // Each new interstitial gets its own close handler, because the previous ad object is
        // destroyed and replaced.
        interstitial.OnAdClosed += OnInterstitialClosed;
        interstitial.LoadAd(new AdRequest());
    }

    public void ShowInterstitial(Action onClose)
    {
        if (null == interstitial || !interstitial.IsLoaded())
        {
            onClose();
            return;
        }

        onInterstitialClose = onClose;
        isPlayInterstitial = true;
        // GameManager's showedInterstitialAdCount goes back to 0 each time an interstitial
        // actually shows.
        GameManager.Instance.showedInterstitialAdCount = 0;
        interstitial.Show();
    }

    void OnInterstitialClosed()
    {
        isPlayInterstitial = false;
        LoadInterstitial();
        // The next interstitial is requested before the caller continues.
        onInterstitialClose();
    }
#endregion

#region Rewarded
    public void LoadRewarded()
    {
        rewardedAd = new RewardedAd();
        rewardedAd.OnAdLoaded += OnRewardedLoaded;
        rewardedAd.OnAdFailedToLoad += OnRewardedFailedToLoad;
        rewardedAd.OnUserEarnedReward += OnUserEarnedReward;
        rewardedAd.OnAdClosed += OnRewardedClosed;
        rewardedAd.LoadAd(new AdRequest());
    }

    public void ShowRewardBasedVideo(Action<AdMobMediationManager.AdsResult, string> onResult, Action onLoading)
    {
        onRewardedResult = onResult;
        isRewarded = false;
        // onLoading always runs, even when the ad is ready and shows at once.
        onLoading();

        if (null != rewardedAd && rewardedAd.IsLoaded())
        {
            rewardedAd.Show();
        }
        else
        {
            // The flag is set before LoadRewarded because the loaded event may fire during LoadAd
            // itself.
            isShowRewardedOnLoad = true;
            LoadRewarded();
        }
    }

    void OnRewardedLoaded()
    {
        if (isShowRewardedOnLoad && rewardedAd.IsLoaded())
        {
            isShowRewardedOnLoad = false;
            rewardedAd.Show();
        }
    }

    void OnRewardedFailedToLoad(string message)
    {
        Debug.Log("AdMob: rewarded video failed to load: " + message);
        if (isShowRewardedOnLoad)
        {
            isShowRewardedOnLoad = false;
            // A failure is reported only while a show is waiting; failed preloads from Initialize
            // are only logged.
            onRewardedResult(AdsResult.Failed, message);
        }
    }

    void OnUserEarnedReward()
    {
        isRewarded = true;
    }

    void OnRewardedClosed()
    {
        // isRewarded is reset in ShowRewardBasedVideo, so a close without a reward reports Closed.
        onRewardedResult(isRewarded ? AdsResult.Rewarded : AdsResult.Closed, string.Empty);
    }
#endregion
}
