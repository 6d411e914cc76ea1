/// <summary>
/// Stage table row: scene and prefab names, time and bullet limits, three scores, three gold
/// rewards and an exp reward, a wind range and a distance range.
/// </summary>
public class StageData
{
	public int		index;

	public string	stagePrefName;
	public string	mapSceneName;

	public int		limitTime;
	public int		limitBullet;

	public int		score0;
	public int		score1;
	public int		score2;

	public int		rewardGold0;
	public int		rewardGold1;
	public int		rewardGold2;
	public int		rewardExp;

	public float	windMin;
	public float	windMax;

	public int		distStart;
	public int		distEnd;

	public bool		isRushMode;
}
