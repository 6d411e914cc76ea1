/*
 * Runs a test screen for AdMob mediation banners, interstitials and a rewarded video, with a popup
 * for each outcome. Awake loads the game database, and Start initializes the mediation manager and
 * several other singletons, resets the interstitial counter and builds a new main user from saved
 * data. A rewarded-video result reaches OnAdCallback, which stores a success flag and a reward
 * amount in fields. The AddRewardAds coroutine reads those fields half a second later, hides the
 * loading panel and shows the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class AdMobMediationTest : MonoBehaviour
{
    public UILabel m_Status;

    public GameObject loadingTopPanel;

    private bool isRewardAdsSuccess;
    private int rewardVideoPrice = 0;
    // Use this for initialization
    void Awake()
    {
        GameDataBase.GetInstance().LoadData();
    }

    // Use this for initialization
    void Start()
    {
        AdMobMediationManager.Instance.Initialize();
        // Resets the count of shown interstitials each time this scene starts.
        GameManager.Instance.showedInterstitialAdCount = 0;
        PlatformToolsManager.Instance.Initialize();
        Prefs.Initialize();
        SoundManager.Instance.InitializeBGM();
        GameDataBase.GetInstance().LoadData();
        // Replaces any existing main user with a new UserInfo before its saved data is loaded.
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
    }

    public void OnRequestSmallBanner()
    {
        AdMobMediationManager.Instance.LoadBanner();
    }

    public void OnRequestMiddleBanner()
    {
        AdMobMediationManager.Instance.RequestMiddleBanner();
    }

    public void OnRequestInterstitial()
    {
        AdMobMediationManager.Instance.LoadInterstitial();
    }

    public void OnShowInterstitial()
    {
        // InterstitialClose is handed over as the close callback; all it does is show a popup.
        AdMobMediationManager.Instance.ShowInterstitial(InterstitialClose);
    }

    public void InterstitialClose()
    {
        PopupDialogController.Create("Interstitial Close", "Interstitial Close", PopupType.MB_OK);
    }

    public void OnHideBanner()
    {
        AdMobMediationManager.Instance.HideBanner();
    }

    public void OnDestroyBanner()
    {
        AdMobMediationManager.Instance.DestroyBanner();
    }

    public void OnReqeustRewarded()
    {
        AdMobMediationManager.Instance.LoadRewarded();
    }

    public void OnShowRewardBasedVideo()
    {
        // The first callback receives the result, and SetLoading is handed over as the second
        // callback, so it toggles the loading panel whenever the manager invokes it.
        AdMobMediationManager.Instance.ShowRewardBasedVideo(
            (adResult,msg) =>
            {
                OnAdCallback(adResult, msg);
            },
            SetLoading);
    }

    /// <summary>
    /// Rewarded sets success and 2000; Closed sets 0 and hides the panel at once with no popup; any
    /// other result counts as a failure but still sets 1000 and shows the fail popup after the
    /// delay.
    /// </summary>
    public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {

        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
            isRewardAdsSuccess = true;
            rewardVideoPrice = 2000;
            StartCoroutine(AddRewardAds());
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            isRewardAdsSuccess = false;
            rewardVideoPrice = 0;
            loadingTopPanel.SetActive(false);
        }
        else
        {
            isRewardAdsSuccess = false;
            rewardVideoPrice = 1000;
            StartCoroutine(AddRewardAds());
        }
    }

    /// <summary>
    /// Reads isRewardAdsSuccess and rewardVideoPrice after 0.5 seconds of scaled time, so a second
    /// callback inside that window changes what the first popup shows.
    /// </summary>
    public IEnumerator AddRewardAds()
    {
        yield return new WaitForSeconds(0.5f);
        loadingTopPanel.SetActive(false);
        if (isRewardAdsSuccess)
        {
            PopupDialogController.Create("Show Vidio Success", "Vidio Reward : " + rewardVideoPrice.ToString(), PopupType.MB_OK);
        }
        else
        {
            PopupDialogController.Create("Show Vidio Fail", "Vidio Reward : " + rewardVideoPrice.ToString(), PopupType.MB_OK);
        }
    }

    /// <summary>
    /// Toggles the panel on activeInHierarchy, so calls must pair up to end hidden.
    /// </summary>
    public void SetLoading()
    {
        if (loadingTopPanel.gameObject.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(true);
        }
    }

    public void FaceBook()
    {
        // Loads the scene by name, so it must be included in the build's scene list.
        SceneManager.LoadScene("AdViewScene");
    }
}
