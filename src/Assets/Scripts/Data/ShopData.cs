/// <summary>
/// Holds ChargeType, with a gold option and a dia option.
/// </summary>
public class ShopData
{
	public enum ChargeType
	{
		_Gold,
		_Dia,
	}
}
