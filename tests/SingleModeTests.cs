/*
 * Single-mode tests for the rush mode and the mini-game, played through HostRun. They check the
 * end-of-game result group, best-score handling, the leaderboard submission, the interstitial
 * counter on restart or leaving, and moving targets. Results are read from the printed text, the
 * shared Common.mainUserInfo and the GameManager and game-service singletons.
 */
using UnityEngine;
using Xunit;

public class SingleModeTests
{
    static readonly Vector3 board = new Vector3(0, 1.6f, 20);

    [Fact]
    public void RushScoresUntilTimeOutThenShowsTheRecordAndPaysTenGoldAPoint()
    {
        HostRun run = new HostRun("Single_Mode:0", "wait 3");
        int goldBefore = Common.mainUserInfo.gold;
        // Two centre shots make 20. The 60-second wait runs the time out, the prize is 20 × 10 =
        // 200 gold, and 20 becomes the new best and the submitted score.
        run.Shoot(board);
        run.Shoot(board);
        Assert.Contains("singleModeInfoTop/scoreLabel: 20", run.Text);

        run.Do("wait 60");
        Assert.Contains("rushResultGroup/ScoreLabel: 20", run.Text);
        Assert.Contains("rushResultGroup/NewRecordMark: NEW RECORD", run.Text);
        Assert.Contains("rushResultGroup/PrizeLabel: 200", run.Text);
        Assert.Equal(goldBefore + 200, Common.mainUserInfo.gold);
        Assert.Equal(20, Common.mainUserInfo.singleModeBestScore[0]);
        Assert.Equal(20, UM_GameServiceManager.Instance.submittedScores["SingleMode"]);
        Assert.Empty(PlayerLoop.exceptions);
    }

    [Fact]
    public void ABetterBestScoreStaysWithoutTheNewRecordMark()
    {
        HostRun run = new HostRun("Single_Mode:0", "wait 3");
        // A stored best of 100 beats the run's single shot, so it is kept and no new-record mark
        // shows.
        Common.mainUserInfo.singleModeBestScore[0] = 100;
        run.Shoot(board).Do("wait 60");

        Assert.Contains("rushResultGroup/BestScore: 100", run.Text);
        Assert.False(run.InGame.rushResultGroup.transform.Find("NewRecordMark").gameObject.activeSelf);
        Assert.Equal(100, Common.mainUserInfo.singleModeBestScore[0]);
    }

    [Fact]
    public void TheMiniGameEndsWhenItsBulletsAreSpentWithoutABestScore()
    {
        HostRun run = new HostRun("Single_Mini:1", "wait 3");
        // The mini-game's five shots empty the gun; two seconds later the result shows with no
        // best score, and nothing is submitted.
        for (int i = 0; i < 5; i++)
            run.Do("hold", "release", "wait 4");
        Assert.Contains("singleModeInfoTop/remainBulletLabel: 0", run.Text);

        run.Do("wait 2");
        Assert.True(run.InGame.rushResultGroup.activeSelf);
        Assert.False(run.InGame.rushResultGroup.transform.Find("BestScore").gameObject.activeSelf);
        Assert.False(UM_GameServiceManager.Instance.submittedScores.ContainsKey("SingleMode"));
    }

    [Fact]
    public void AfterTheResultAnInterstitialLeadsToARestartOrTheLobby()
    {
        HostRun run = new HostRun("Single_Mini:1", "wait 3");
        for (int i = 0; i < 5; i++)
            run.Do("hold", "release", "wait 4");
        // The counter is set to 5; the restart leaves it at 1 and refills five bullets, and
        // confirming the result resets it to 0 and loads the lobby.
        GameManager.Instance.showedInterstitialAdCount = 5;

        run.Do("press OnRestart", "wait 3");
        Assert.Equal(1, GameManager.Instance.showedInterstitialAdCount);
        Assert.False(run.InGame.rushResultGroup.activeSelf);
        Assert.Equal(5, run.InGame.mainPlayer.equipGunController.remainBulletCount);

        run.Do("press OnResultConfirmSingleMode", "wait 1");
        Assert.Equal(0, GameManager.Instance.showedInterstitialAdCount);
        Assert.Contains("scene 1_Lobby loaded", run.Text);
    }

    [Fact]
    public void MovingTargetsMoveAndStopWhileTheBulletFlies()
    {
        HostRun run = new HostRun("Single_Mini:1", "wait 3");
        Transform target = run.InGame.stageController.transform.Find("MoveTargetBoard");
        Vector3 before = target.localPosition;
        run.Do("wait 1");
        // The target moves over one second, but it keeps the same position while the bullet is in
        // flight.
        Assert.NotEqual(before, target.localPosition);

        run.Do("hold", "release");
        Vector3 flying = target.localPosition;
        run.Do("wait 0.1");
        Assert.Equal(flying, target.localPosition);
    }
}
