// Stand-in for Ultimate Mobile's UM_GameServiceManager (sign-in, achievements, leaderboards): Connect signs in at once; unlocks and scores are kept.
using System;
using System.Collections.Generic;

public class UM_GameServiceManager
{
    static UM_GameServiceManager _instance;

    public static UM_GameServiceManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UM_GameServiceManager();
            return _instance;
        }
    }

    public static event Action<UM_Result> ActionAchievementsInfoLoaded;

    public UM_ConnectionState ConnectionSate = UM_ConnectionState.DISCONNECTED;
    public HashSet<string> unlockedAchievements = new HashSet<string>();
    public Dictionary<string, long> submittedScores = new Dictionary<string, long>();

    public static void Reset()
    {
        _instance = null;
        ActionAchievementsInfoLoaded = null;
    }

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        if (ActionAchievementsInfoLoaded != null)
            ActionAchievementsInfoLoaded(new UM_Result(true));
    }

    #region Achievements
    public void UnlockAchievement(string achievementId)
    {
        unlockedAchievements.Add(achievementId);
    }

    public int GetAchievementProgressInSteps(string achievementId)
    {
        return unlockedAchievements.Contains(achievementId) ? 1 : 0;
    }
    #endregion

    #region Leaderboards
    public void SubmitScore(string leaderboardId, long score)
    {
        submittedScores[leaderboardId] = score;
    }
    #endregion
}
