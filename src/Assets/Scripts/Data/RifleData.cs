/*
 * Rifle table row with repair prices per point. Both price methods share GetRepairPrice, which
 * charges for the points missing from full durability.
 */
using System;

public class RifleData
{
	public string	prefName;
	public string	shotSoundName;

	public int		durability;
	public int		limitLevel;

	public float	reloadSpeed;
	public float	power;

	public float	repairPriceDia;
	public float	repairPriceGold;

	public int GetRepairPriceDia(int durability)
	{
		return GetRepairPrice(durability, repairPriceDia);
	}

	public int GetRepairPriceGold(int durability)
	{
		return GetRepairPrice(durability, repairPriceGold);
	}

	int GetRepairPrice(int durability, float pricePerPoint)
	{
		// durability -1 : never wears
		if (this.durability < 0)
			return 0;

		// For example, full 100, current 97 and 0.5 per point give ceil(1.5) = 2.
		return (int)Math.Ceiling((this.durability - durability) * pricePerPoint);
	}
}
