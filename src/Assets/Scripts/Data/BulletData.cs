/// <summary>
/// Bullet table row; UserInfo.GetDecreaseWindPower returns its decreaseWind.
/// </summary>
public class BulletData
{
	public int		index;
	public string	prefName;
	public int		limitLevel;

	public float	decreaseWind;
}
