// Stand-in for Ultimate Mobile's UM_Achievement: an achievement's ids.
public class UM_Achievement
{
    public string id;
    public string IOSId;
    public string AndroidId;
}
