// Stand-in for Ultimate Mobile's UltimateMobileSettings: the lists of achievements and leaderboards.
using System.Collections.Generic;

public class UltimateMobileSettings
{
    static UltimateMobileSettings _instance;

    public static UltimateMobileSettings Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UltimateMobileSettings();
            return _instance;
        }
    }

    public List<UM_Achievement> Achievements = new List<UM_Achievement>();
    public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();

    public void AddAchievement(UM_Achievement achievement)
    {
        Achievements.Add(achievement);
    }

    public void AddLeaderboard(UM_Leaderboard leaderboard)
    {
        Leaderboards.Add(leaderboard);
    }
}
