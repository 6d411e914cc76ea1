/*
 * Plays single-player stages through HostRun, then drives the result screens that follow them. It
 * checks level-ups, achievements and leaderboard scores, the review popup, continuing with cash or
 * a rewarded video, the stage clear bonus, the next stage, the interstitial on the way to the
 * lobby and the exit popup. Play sets the player's progress, level and exp after the scene loads
 * and only then presses OnRestart, so the stage is replayed with those values. Tests that switch
 * ads off restore the switch in finally themselves, because this class has no Dispose.
 */
using UnityEngine;
using Xunit;

public class AfterStageTests
{
    /// <summary>
    /// The point aimed at for a ten; a miss is this point moved 3 along x, off the board.
    /// </summary>
    static readonly Vector3 board = new Vector3(0, 1.6f, 20);

    // Plays a stage for a player with this progress and exp: "10" at the board's centre, "x" off it.
    static HostRun Play(int stage, int progress, int level, int exp, params string[] shots)
    {
        // The scene name carries the stage index after the colon.
        HostRun run = new HostRun("Single_Stage:" + stage);
        Common.mainUserInfo.currentStageIndex = progress;
        Common.mainUserInfo.level = level;
        Common.mainUserInfo.expValue = exp;
        run.Do("press OnRestart", "wait 3");
        foreach (string shot in shots)
            run.Shoot(shot == "10" ? board : board + new Vector3(3, 0, 0));
        // Shots are fired in order, and the caller's asserts run only after this last wait.
        return run.Do("wait 6");
    }

    /// <summary>
    /// Five shots at the centre clear a stage, and five misses fail it.
    /// </summary>
    static readonly string[] five = { "10", "10", "10", "10", "10" };
    static readonly string[] misses = { "x", "x", "x", "x", "x" };

    [Fact]
    public void ALevelUpToABattleLevelOffersTheMenuAndItsOkGoesToTheLobby()
    {
        // Starting at level 1 with 45 exp, a perfect five-ten stage must reach level 2, the level
        // this test expects to open battle.
        HostRun run = Play(0, 0, 1, 45, five);
        Assert.Contains("levelupGroup/Level/LevelLabel: 2", run.Text);
        Assert.Contains("PopupDialog(Clone)/Title: Battle Open", run.Text);
        Assert.Contains("Win to earn 500 battle points.", run.Text);

        // The ok on Battle Open must set the lobby menu to Multi and load 1_Lobby.
        run.Do("popup ok", "wait 1");
        Assert.Equal(MainLobbyMenu.Multi, MoveOpenMenuManager.Instance.moveMainLobbyMenu);
        Assert.Contains("scene 1_Lobby loaded", run.Text);
    }

    [Fact]
    public void ALevelUpToAnItemsLevelShowsTheUnlockAndItsButtonOpensTheEquipment()
    {
        // Starting at level 2 with 95 exp reaches level 3. Here no popup may open, only the
        // UnlockNewItem panel, whose button leads to the Rifle equipment tab.
        HostRun run = Play(0, 0, 2, 95, five);
        Assert.Equal(3, Common.mainUserInfo.level);
        Assert.True(run.InGame.UnlockNewItem.activeSelf);
        Assert.Null(Object.FindObjectOfType<PopupDialogController>());

        run.Do("press OnUnLockNewItemMoveMenu");
        Assert.Contains("EquipmentViewContainer(Clone)/TabLabel: Rifle", run.Text);
    }

    [Fact]
    public void AStageUnlocksWhatThePlayerReachedAndSubmitsTheStageScore()
    {
        // One miss then four tens gives 4 × 10 = 40, the score submitted to SingleStage. The miss
        // unlocks FirstMissShot, and four tens reach the bronze and silver medals but not gold.
        Play(0, 0, 1, 0, "x", "10", "10", "10", "10");

        foreach (string id in new[] { "FirstMissShot", "FirstStagePoint10", "BronzeMedal1", "SilverMedal1" })
            Assert.Contains(id, UM_GameServiceManager.Instance.unlockedAchievements);
        Assert.DoesNotContain("GoldMedal1", UM_GameServiceManager.Instance.unlockedAchievements);
        Assert.Equal(40, UM_GameServiceManager.Instance.submittedScores["SingleStage"]);
    }

    [Fact]
    public void ClearingTheFifthStageShowsTheReviewPopupThatOpensTheMarketOnce()
    {
        // Stage index 4, with matching progress, is the fifth stage.
        HostRun run = Play(4, 4, 10, 0, five);
        Assert.Contains("PopupDialog(Clone)/Title: Enjoying the game?", run.Text);

        // The ok must open the database's market URL and raise the review count pref from 0 to 1.
        run.Do("popup ok");
        Assert.Equal(GameDataBase.GetInstance().marketUrl, Application.lastOpenedURL);
        Assert.Equal(1, Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0));
    }

    [Fact]
    public void ContinuingWithCashTakesItAddsBulletsAndSavesToTheCloud()
    {
        // Progress 1 and five misses give a failed stage, the case that offers a continue.
        HostRun run = Play(0, 1, 1, 0, misses);
        run.Do("press OnStageContinueUseCash");
        Assert.Contains("PopupDialog(Clone)/Desc: Continue for 10 cash?", run.Text);

        // Cash must end at 20 after the 10-cash continue. The fail group must close, three bullets
        // must be loaded and control must return. The saved cloud JSON must already hold the
        // reduced cash.
        run.Do("popup ok", "wait 1");
        Assert.Equal(20, Common.mainUserInfo.cash);
        Assert.False(run.InGame.stageFailResultGroup.activeSelf);
        Assert.Equal(3, run.InGame.mainPlayer.equipGunController.remainBulletCount);
        Assert.True(run.InGame.mainPlayer.isPlayerControl);
        Assert.Contains("\"cash\":20", GameCloudSaveManager.Instance.cloudUserData);
        // The flow must also leave no exception caught by the player loop.
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void WithoutEnoughCashTheContinueOpensTheCashShop()
    {
        HostRun run = Play(0, 1, 1, 0, misses);
        // Cash is set to 5, below the 10 the continue asks for, so the ok opens the cash shop
        // instead. Closing the shop must leave cash at 5 and the player still without control.
        Common.mainUserInfo.cash = 5;
        run.Do("press OnStageContinueUseCash", "popup ok");
        Assert.Contains("ChargeShopContainer(Clone)/TitleLabel: Cash Shop", run.Text);
        Assert.False(run.InGame.mainPlayer.isPlayerControl);

        run.Do("press OnClose");
        Assert.Null(Object.FindObjectOfType<ChargeShopContainer>());
        Assert.Equal(5, Common.mainUserInfo.cash);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ContinuingByARewardedVideoGoesOnOrShowsTheFailure(bool isAdFailing)
    {
        // Reset in finally so a failing Play cannot leave ads failing for later tests.
        GoogleMobileAds.Api.Ad.testFailLoads = isAdFailing;
        HostRun run;
        try
        {
            run = Play(0, 1, 1, 0, misses).Do("press OnStageContinueUseAD", "wait 1");
        }
        finally
        {
            GoogleMobileAds.Api.Ad.testFailLoads = false;
        }
        // A video that plays hides the fail group. A failed one keeps the group open and shows the
        // could-not-play popup.
        Assert.Equal(!isAdFailing, !run.InGame.stageFailResultGroup.activeSelf);
        Assert.Equal(isAdFailing, run.Text.Contains("PopupDialog(Clone)/Desc: The video could not be played to the end."));
    }

    /// <summary>
    /// In both paid rows the prize label exceeds the gold added by 300: 900 − 600 and 400 − 100.
    /// Offline adds nothing and shows the network message instead.
    /// </summary>
    [Theory]
    [InlineData("rewarded", 600, "900")]
    [InlineData("failed", 100, "400")]
    [InlineData("offline", 0, null)]
    public void TheStageClearBonusPaysTwiceTheRewardMoreOrHalfTheVideoPrice(string way, int addedGold, string prizeLabel)
    {
        GoogleMobileAds.Api.Ad.testFailLoads = way == "failed";
        HostRun run;
        int gold;
        try
        {
            // Stage index 3 with progress 4 and six tens; the bonus button must be active before
            // it is pressed.
            run = Play(3, 4, 1, 0, "10", "10", "10", "10", "10", "10");
            Assert.True(run.InGame.stageClearBonusCoinRewardButton.activeSelf);
            // Gold is read just before the press, so only the bonus is measured.
            gold = Common.mainUserInfo.gold;
            if (way == "offline")
                Application.internetReachability = NetworkReachability.NotReachable;
            run.Do("press OnClickStageClearBonusCoinReward", "popup ok", "wait 1");
        }
        finally
        {
            GoogleMobileAds.Api.Ad.testFailLoads = false;
        }
        Assert.Equal(gold + addedGold, Common.mainUserInfo.gold);
        if (prizeLabel != null)
            Assert.Contains("stageSuccessResultGroup/PrizeLabel: " + prizeLabel, run.Text);
        else
            Assert.Contains("Unable to connect to the network.", run.Text);
    }

    [Fact]
    public void TheNextStageRestartsOnTheSameMapAndLoadsAnotherMap()
    {
        // The text is searched only after the first OnNextStage: stage 2 must not load Map_01
        // again. The second press must load Map_02 for stage 3, whose data index is 2.
        HostRun run = Play(0, 0, 1, 0, five);
        run.Do("press OnNextStage", "wait 3");
        Assert.Contains("startGroup/StageLabel: 2", run.Text);
        Assert.DoesNotContain("scene Map_01 loaded", run.Text.Substring(run.Text.IndexOf("> press OnNextStage")));

        run.Do("press OnNextStage", "wait 3");
        Assert.Contains("scene Map_02 loaded", run.Text);
        Assert.Contains("startGroup/StageLabel: 3", run.Text);
        Assert.Equal(2, run.InGame.stageController.stageData.index);
    }

    /// <summary>
    /// A counter back at 0 marks an interstitial shown. With 3 games it shows when one review popup
    /// was already shown, or at progress 5, but not at progress 1 with no review. With 2 games it
    /// does not show even with both.
    /// </summary>
    [Theory]
    [InlineData(3, 1, 0, true)]
    [InlineData(3, 0, 5, true)]
    [InlineData(3, 0, 1, false)]
    [InlineData(2, 1, 5, false)]
    public void TheWayToTheLobbyShowsAnInterstitialAfterEnoughGames(int gameCount, int reviewCount, int progress, bool isAd)
    {
        // No shots are fired; the result is confirmed after Play's waits.
        HostRun run = Play(0, progress, 1, 0);
        GameManager.Instance.showedInterstitialAdCount = gameCount;
        Prefs.SetInt(PrefsKeys.ReviewPopupShowCount, reviewCount);

        run.Do("press OnResultConfirm", "wait 1");
        Assert.Contains("scene 1_Lobby loaded", run.Text);
        Assert.Equal(isAd, GameManager.Instance.showedInterstitialAdCount == 0);
    }

    [Fact]
    public void TheExitButtonPausesPlayCancelResumesAndConfirmGoesToTheLobby()
    {
        HostRun run = Play(0, 1, 1, 0);
        run.Do("press OnExitButton");
        Assert.Contains("PopupDialog(Clone)/Desc: Quit this game and go back to the lobby?", run.Text);
        // Time stands still while the exit popup is open, and cancel restores both time and
        // control.
        Assert.Equal(0, Time.timeScale);
        Assert.False(run.InGame.mainPlayer.isPlayerControl);

        run.Do("popup cancel");
        Assert.Equal(1, Time.timeScale);
        Assert.True(run.InGame.mainPlayer.isPlayerControl);

        // Escape with no popup opens it again. A second Escape and an app pause must both keep it
        // open, so only its ok reaches the lobby.
        run.Do("key Escape");
        Assert.NotNull(Object.FindObjectOfType<PopupDialogController>());
        run.Do("key Escape", "pause");
        Assert.NotNull(Object.FindObjectOfType<PopupDialogController>());
        run.Do("popup ok", "wait 1");
        Assert.Contains("scene 1_Lobby loaded", run.Text);
    }
}
