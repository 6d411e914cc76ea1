/*
 * Campaign stage tests that play whole stages through HostRun with real aiming and waiting, then
 * read the printed screen text and the shared Common.mainUserInfo. Each test starts a fresh host,
 * so results depend on that start resetting the stage and player state. The tests cover the end of
 * a stage (success, failure and time-out), the medal thresholds, and the experience-to-level
 * table.
 */
using UnityEngine;
using Xunit;

public class CampaignStageTests
{
    static readonly Vector3 board = new Vector3(0, 1.6f, 20);

    // Plays stage 0 with one shot per entry: "10" at the board's centre, "9" in the ring outside it, "x" off the board.
    static HostRun Play(params string[] shots)
    {
        // The first three seconds pass before any shot, and each Shoot adds a further four
        // seconds, so every shot waits its turn.
        HostRun run = new HostRun("Single_Stage:0", "wait 3");
        foreach (string shot in shots)
            run.Shoot(shot == "10" ? board : shot == "9" ? board + new Vector3(0.075f, 0, 0) : board + new Vector3(3, 0, 0));
        // The final six-second wait lets the last shot land and the result group appear before the
        // caller reads the text.
        return run.Do("wait 6");
    }

    [Fact]
    public void ShotsOnTheRingsEndInSuccessWithTheGoldMedalItsGoldAndExp()
    {
        // Gold is read from a separate fresh start, which gives the balance the played run begins
        // with.
        int goldBefore = new HostRun("Single_Stage:0").InGame.mainPlayer.userInfo.gold;
        // Five centre shots score 5 × 10 = 50, which the asserts pair with the gold medal, a 200
        // prize and 40 experience.
        HostRun run = Play("10", "10", "10", "10", "10");

        Assert.Contains("stageSuccessResultGroup/ScoreLabel: 50", run.Text);
        Assert.Contains("stageSuccessResultGroup/MedalSprite: [GoldMedal]", run.Text);
        Assert.Contains("stageSuccessResultGroup/PrizeLabel: 200", run.Text);
        // With 40 experience gained from the start, the progress bar reads 40 out of 50 for the
        // next level.
        Assert.Contains("stageSuccessResultGroup/UserInfoGroup/Progress Bar/ProgressLabel: 40/50", run.Text);
        Assert.Equal(goldBefore + 200, Common.mainUserInfo.gold);
        Assert.Equal(40, Common.mainUserInfo.expValue);
        // Success moves the campaign on from stage 0 to stage 1 and records the gold medal for
        // stage 0.
        Assert.Equal(1, Common.mainUserInfo.currentStageIndex);
        Assert.Equal(MedalType.GoldMedal, Common.mainUserInfo.currentMedalTypes[0]);
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void EveryShotMissedEndsInFailureWithTheContinueOffer()
    {
        HostRun run = Play("x", "x", "x", "x", "x");

        Assert.Contains("MissShotPopup(Clone)/Label: MISS", run.Text);
        Assert.True(run.InGame.stageFailResultGroup.activeSelf);
        Assert.False(run.InGame.stageSuccessResultGroup.activeSelf);
        Assert.Contains("stageFailResultGroup/ContinueButtonGroups/ContinueButtonUseCash/CashLabel: 10", run.Text);
        Assert.Contains("stageFailResultGroup/BulletGroups/ContinueAddBulletLabel: 3", run.Text);
        // Failure leaves the current stage index at 0.
        Assert.Equal(0, Common.mainUserInfo.currentStageIndex);
    }

    [Theory]
    [InlineData("10,10,x,x,x", "BronzeMedal", "100")]
    [InlineData("10,10,10,9,x", "SilverMedal", "150")]
    public void TheMedalAndPrizeFollowTheStageThresholds(string shots, string medal, string prize)
    {
        HostRun run = Play(shots.Split(','));

        Assert.Contains("stageSuccessResultGroup/MedalSprite: [" + medal + "]", run.Text);
        Assert.Contains("stageSuccessResultGroup/PrizeLabel: " + prize, run.Text);
    }

    [Fact]
    public void AScoreUnderTheFirstThresholdFails()
    {
        // 10+9 = 19 is one point short of the 20 that earned bronze, so it must end in Fail.
        HostRun run = Play("10", "9", "x", "x", "x");

        Assert.True(run.InGame.stageFailResultGroup.activeSelf);
        Assert.Equal(StageEndState.Fail, run.InGame.stageController.stageEndState);
    }

    [Fact]
    public void ATimedStageEndsWhenItsTimeRunsOutWithBulletsLeft()
    {
        // Stage 2 is timed: no shot is fired, and after 30 seconds it has not yet ended.
        HostRun run = new HostRun("Single_Stage:2", "wait 30");
        Assert.Equal(StageEndState.NotYet, run.InGame.stageController.stageEndState);

        run.Do("wait 35");
        // After 65 seconds in all, the five bullets are untouched, yet the stage fails and the
        // timer reads zero.
        Assert.Equal(5, run.InGame.mainPlayer.equipGunController.remainBulletCount);
        Assert.Equal(StageEndState.Fail, run.InGame.stageController.stageEndState);
        Assert.True(run.InGame.stageFailResultGroup.activeSelf);
        Assert.Contains("remainTimeLabel: 00.00", run.Text);
    }

    [Fact]
    public void ExpRaisesTheLevelThroughTheTableAndStopsAtTheTop()
    {
        // This host is started only for its side effects and the object is discarded, while the
        // fresh UserInfo below carries the levels being checked.
        new HostRun("Single_Stage:0");
        UserInfo user = new UserInfo();

        // 49 experience does not level up; 200 reaches level 3, shown as 119 of the 120 needed for
        // the next level.
        Assert.False(user.SetUserExpIsLevelUp(49));
        Assert.True(user.SetUserExpIsLevelUp(200));
        Assert.Equal(3, user.level);
        Assert.Equal(119, GameDataBase.GetInstance().DisplayExp(user.level, user.expValue));
        Assert.Equal(120, GameDataBase.GetInstance().DisplayNextExp(user.level));

        // A huge amount stops at level 30, which the database reports as the top level.
        user.SetUserExpIsLevelUp(1000000);
        Assert.Equal(30, user.level);
        Assert.True(GameDataBase.GetInstance().IsMaxLevel(user.level));
    }
}
