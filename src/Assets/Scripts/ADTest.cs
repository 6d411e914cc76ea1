/*
 * Runs a test screen for rewarded video, banner and Unity Ads calls, and shows the device locale
 * as a popup and a flag sprite. Start initializes the ads manager and the country database,
 * subscribes to the locale event before requesting the locale, and initializes Unity Ads with the
 * Android game ID. ShowRewardedVideoAd turns loadingTopPanel on and hands the ads manager two
 * callbacks: OnAdCallback for the result and SetLoading. OnAdCallback hides the panel on close or
 * failure and shows a popup. Unity Ads play directly through OnUnityAds, and
 * HandleUnityAdsShowResult turns the show result into a popup.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADTest : MonoBehaviour
{
    public GameObject loadingTopPanel;

    public UISprite flag;

    /// <summary>
    /// Per-platform IDs; Start reads only the Android ones and copies the AdColony pair into
    /// adcolony_appId and adcolony_zoneString.
    /// </summary>
    private string unityAds_Android = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    private string unityAds_Ios = "YOUR_UNITY_ADS_IOS_GAME_ID";
    private string adcolony_Android = "YOUR_ADCOLONY_ANDROID_APP_ID";
    private string adcolony_zoneString_Android = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
    private string adcolony_Ios = "YOUR_ADCOLONY_IOS_APP_ID";
    private string adcolony_zoneString_Ios = "YOUR_ADCOLONY_IOS_ZONE_ID";
    private string adcolony_appId = string.Empty;
    private string adcolony_zoneString = string.Empty;
    private string vungle_Android = "YOUR_VUNGLE_ANDROID_APP_ID";
    private string vungle_Ios = "YOUR_VUNGLE_IOS_APP_ID";

    // Use this for initialization
    void Start()
    {
        AdsManager.Instance.Initialize();
        CountryCodeDatabase.Initialize();

        // Subscribing before GetLocale means a locale delivered during that call is still caught;
        // OnLocaleLoaded unsubscribes itself, so it handles one result.
        UM_Location.OnLocaleLoaded += OnLocaleLoaded;
        UM_Location.Instance.GetLocale();

        // The second argument turns on Unity Ads test mode.
        Advertisement.Initialize(unityAds_Android, true);
        adcolony_appId = adcolony_Android;
        adcolony_zoneString = adcolony_zoneString_Android;
    }

    public void ShowRewardedVideoAd()
    {
        // SetLoading toggles, so this turns the panel on only if it was hidden; the same method is
        // also passed to the ads manager as its second callback.
        SetLoading();
        AdsManager.Instance.ShowAD(
            (adResult, msg) =>
            {
                OnAdCallback(adResult, msg);
            },
            SetLoading
            );

    }

    /// <summary>
    /// Rewarded shows a success popup and leaves the panel as it is; Closed only hides the panel;
    /// any other result hides it too and puts msg into a failure popup.
    /// </summary>
    public void OnAdCallback(AdsManager.AdResult adResult, string msg)
    {
        if (adResult == AdsManager.AdResult.Rewarded)
        {
            PopupDialogController.Create("Ad Reward Success", "Success", PopupType.MB_OK, gameObject, string.Empty);
        }
        else if (adResult == AdsManager.AdResult.Closed)
        {
            if (loadingTopPanel.gameObject.activeInHierarchy)
            {
                loadingTopPanel.SetActive(false);
            }
        }
        else
        {
            if (loadingTopPanel.gameObject.activeInHierarchy)
            {
                loadingTopPanel.SetActive(false);
            }

            PopupDialogController.Create("Ad Reward Fail", "Fail : " + msg, PopupType.MB_OK);
        }
    }


    /// <summary>
    /// Flips the panel based on activeInHierarchy, so calls must pair up; a panel that is active
    /// itself but sits under an inactive parent reads as hidden and gets SetActive(true) again.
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

    private void OnLocaleLoaded(UM_LocaleInfo locale)
    {
        UM_Location.OnLocaleLoaded -= OnLocaleLoaded;

        PopupDialogController.Create("Country", "CountryCode : " + locale.CountryCode + ", DisplayCountry : " + locale.DisplayCountry + ", DisplayLanguage : " + locale.DisplayLanguage, PopupType.MB_OK, gameObject, string.Empty);

        // The flag sprite name comes from the country database that Start initialized.
        flag.spriteName = CountryCodeDatabase.GetNationalFlagName(locale.CountryCode);
    }


    public void OnBanner()
    {
        AdsManager.Instance.LoadBanner();
    }

    public void CloseBanner()
    {
        AdsManager.Instance.DestroyBanner();
    }

    public void OnUnityAds()
    {
        // Shows the "rewardedVideo" placement only when it is ready; otherwise it shows a popup
        // and does not retry.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleUnityAdsShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            PopupDialogController.Create("UnityAds", "AD Not Ready", PopupType.MB_OK);
        }
    }

    /// <summary>
    /// Each of the three ShowResult values maps to its own popup; no reward is granted here.
    /// </summary>
    private void HandleUnityAdsShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                PopupDialogController.Create("UnityAds", "The ad was successfully shown.", PopupType.MB_OK);
                break;

            case ShowResult.Skipped:
                PopupDialogController.Create("UnityAds", "The ad was skipped before reaching the end.", PopupType.MB_OK);
                break;

            case ShowResult.Failed:
                PopupDialogController.Create("UnityAds", "The ad failed to be shown.", PopupType.MB_OK);
                break;
        }
    }

    public void OnAdcolony()
    {
    }

    private void OnVideoStarted()
    {
    }

    void OnVideoFinished(bool ad_shown)
    {
        PopupDialogController.Create("Adcolony", "Ad Finished.", PopupType.MB_OK);
    }

    public void OnVungle()
    {
    }

    void onAdStartedEvent()
    {
    }

    void adPlayableEvent(bool playable)
    {
        PopupDialogController.Create("Vungle", "adPlayableEvent: " + playable, PopupType.MB_OK);
    }
}
