/// <summary>
/// Arm table row; its reloadSpeed adds to the rifle's in UserInfo.
/// </summary>
public class ArmData
{
	public int		limitLevel;

	public float	reloadSpeed;
}
