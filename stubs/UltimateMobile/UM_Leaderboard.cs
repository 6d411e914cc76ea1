// Stand-in for Ultimate Mobile's UM_Leaderboard: a leaderboard's ids.
public class UM_Leaderboard
{
    public string id;
    public string IOSId;
    public string AndroidId;
}
