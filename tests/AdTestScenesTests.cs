/*
 * Runs the ADTest and AdMobMediationTest scenes through HostRun with the ad stubs' test switches
 * set, then checks the popups and panel state each ad outcome leaves in the run's text and
 * objects. xUnit builds a new instance for every test and calls Dispose after it. Dispose clears
 * the three failure and skip switches and restores the culture captured when the instance was
 * built, so every test starts from working ads and the machine's culture, whatever the one before
 * it set.
 */
using System;
using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTestScenesTests : IDisposable
{
    /// <summary>
    /// Captured at construction, before the test body changes it, so Dispose can put it back.
    /// </summary>
    CultureInfo culture = CultureInfo.CurrentCulture;

    public void Dispose()
    {
        Ad.testFailLoads = false;
        Advertisement.testFailLoads = false;
        Advertisement.testSkip = false;
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void ADTestAnswersTheLocaleWithTheCountryPopupAndFlag()
    {
        // With ko-KR, the UM_Location stub reports country code KR, and the scene must show it in
        // the Country popup and as the flag_kr sprite.
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        HostRun run = new HostRun("ADTest");

        Assert.Contains("PopupDialog(Clone)/Title: Country", run.Text);
        Assert.Contains("CountryCode : KR", run.Text);
        Assert.Contains("ADTest/flag: [flag_kr]", run.Text);
    }

    /// <summary>
    /// Each row ties Ad.testFailLoads to its outcome: a video that loads pays 2000 under the
    /// Success title, and one that fails gives 1000 under the Fail title. Either way the loading
    /// panel must be hidden again afterwards.
    /// </summary>
    [Theory]
    [InlineData(false, "Show Vidio Success", "Vidio Reward : 2000")]
    [InlineData(true, "Show Vidio Fail", "Vidio Reward : 1000")]
    public void AdMobRewardedVideoRewardsOrFailsWithItsLoad(bool failLoads, string title, string desc)
    {
        Ad.testFailLoads = failLoads;
        HostRun run = new HostRun("AdMobMediationTest", "press OnShowRewardBasedVideo", "wait 1");

        Assert.Contains("PopupDialog(Clone)/Title: " + title, run.Text);
        Assert.Contains("PopupDialog(Clone)/Desc: " + desc, run.Text);
        Assert.False(UnityEngine.Object.FindObjectOfType<AdMobMediationTest>().loadingTopPanel.activeSelf);
    }

    [Theory]
    [InlineData(false, "Ad Reward Success", "Success")]
    [InlineData(true, "Ad Reward Fail", "Fail : No fill")]
    public void AdsManagerPassesOnTheRewardedResult(bool failLoads, string title, string desc)
    {
        // The first popup ok dismisses the scene's opening locale popup before the rewarded video
        // is requested.
        Ad.testFailLoads = failLoads;
        HostRun run = new HostRun("ADTest", "popup ok", "press ShowRewardedVideoAd");

        Assert.Contains("PopupDialog(Clone)/Title: " + title, run.Text);
        Assert.Contains("PopupDialog(Clone)/Desc: " + desc, run.Text);
        Assert.False(UnityEngine.Object.FindObjectOfType<ADTest>().loadingTopPanel.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnInterstitialRunsOnCloseWhetherOrNotItLoaded(bool failLoads)
    {
        // The interstitial is requested and then shown, and the close popup must appear even when
        // the load failed. The manager's isPlayInterstitial flag must be cleared in both cases.
        Ad.testFailLoads = failLoads;
        HostRun run = new HostRun("AdMobMediationTest", "press OnRequestInterstitial", "press OnShowInterstitial");

        Assert.Contains("PopupDialog(Clone)/Title: Interstitial Close", run.Text);
        Assert.False(AdMobMediationManager.Instance.isPlayInterstitial);
    }

    /// <summary>
    /// testSkip turns a shown video into Skipped. testFailLoads makes Advertisement.IsReady false,
    /// which this scene must report as AD Not Ready.
    /// </summary>
    [Theory]
    [InlineData(false, false, "The ad was successfully shown.")]
    [InlineData(true, false, "The ad was skipped before reaching the end.")]
    [InlineData(false, true, "AD Not Ready")]
    public void UnityAdsResultOpensItsPopup(bool skip, bool failLoads, string desc)
    {
        Advertisement.testSkip = skip;
        Advertisement.testFailLoads = failLoads;
        HostRun run = new HostRun("ADTest", "popup ok", "press OnUnityAds");

        Assert.Contains("PopupDialog(Clone)/Desc: " + desc, run.Text);
    }
}
