/*
 * Holds the player's progress, wallet and equipment, first set to defaults sized from
 * GameDataBase's tables, then overwritten by LoadData from Prefs and written back by SaveData. The
 * constructor needs GameDataBase loaded first, because the medal, durability, best-score and
 * bullet arrays take their lengths from its lists. Cash, gold, repair and multi-score changes save
 * at once; SetUserExpIsLevelUp does not save.
 */
using System;

public class UserInfo
{
	public int			level;
	public int			expValue;

	public int			gold;
	public int			cash;

	public int			currentStageIndex;
	public MedalType[]	currentMedalTypes;

	public int			firstStagePoint;
	public bool			firstMissShot;

	public int			zoomItemCount;
	public int			noWindItemCount;

	public bool			isAutoRepair;
	public int[]		riffleDurability;

	public int			currentRiffleIndex;
	public int			currentBulletIndex;
	public int			currentArmIndex;

	public int[]		singleModeBestScore;
	public int[]		bulletCount;

	/// <summary>
	/// Private, and changed only by adding through SetMultiScore.
	/// </summary>
	int					multiScore;

	public UserInfo()
	{
		GameDataBase dataBase = GameDataBase.GetInstance();

		level				= 1;
		expValue			= 0;
		gold				= 1000;
		cash				= 30;

		currentStageIndex	= 0;
		currentMedalTypes	= new MedalType[dataBase.stageDatase.Count];
		for (int i = 0; i < currentMedalTypes.Length; i++)
		{
			// Size stands for no medal won on that stage.
			currentMedalTypes[i] = MedalType.Size;
		}

		firstStagePoint		= 0;
		firstMissShot		= false;

		zoomItemCount		= 3;
		noWindItemCount		= 3;

		isAutoRepair		= true;
		riffleDurability	= new int[dataBase.rifleDatase.Count];
		for (int i = 0; i < riffleDurability.Length; i++)
		{
			// Each rifle starts at its full durability.
			riffleDurability[i] = dataBase.rifleDatase[i].durability;
		}

		currentRiffleIndex	= 0;
		currentBulletIndex	= 0;
		currentArmIndex		= 0;

		singleModeBestScore	= new int[dataBase.singleModeDatase.Count];
		bulletCount			= new int[dataBase.bulletDatase.Count];
		// The loop starts at 1, so bullet 0 keeps a count of 0 while every other bullet starts
		// with 5.
		for (int i = 1; i < bulletCount.Length; i++)
		{
			bulletCount[i] = 5;
		}

		multiScore			= 0;
	}

	#region Save / Load
	/// <summary>
	/// Each value falls back to its current one when the key is missing, so this relies on the
	/// constructor's defaults being in place.
	/// </summary>
	public void LoadData()
	{
		level				= Prefs.GetInt(PrefsKeys.UserLevel, level);
		expValue			= Prefs.GetInt(PrefsKeys.UserExp, expValue);
		gold				= Prefs.GetInt(PrefsKeys.UserGold, gold);
		cash				= Prefs.GetInt(PrefsKeys.UserCash, cash);

		currentStageIndex	= Prefs.GetInt(PrefsKeys.CurrentStageIndex, currentStageIndex);
		// Medals are converted to and from int because arrays are saved as comma-separated ints.
		int[] medals		= LoadArray(PrefsKeys.CurrentMedalTypes, Array.ConvertAll(currentMedalTypes, m => (int)m));
		currentMedalTypes	= Array.ConvertAll(medals, m => (MedalType)m);

		firstStagePoint		= Prefs.GetInt(PrefsKeys.FirstStagePoint, firstStagePoint);
		firstMissShot		= Prefs.GetBoolean(PrefsKeys.FirstMissShot, firstMissShot);

		zoomItemCount		= Prefs.GetInt(PrefsKeys.ZoomItemCount, zoomItemCount);
		noWindItemCount		= Prefs.GetInt(PrefsKeys.NoWindItemCount, noWindItemCount);

		isAutoRepair		= Prefs.GetBoolean(PrefsKeys.IsAutoRepair, isAutoRepair);
		riffleDurability	= LoadArray(PrefsKeys.RiffleDurability, riffleDurability);

		currentRiffleIndex	= Prefs.GetInt(PrefsKeys.CurrentRiffleIndex, currentRiffleIndex);
		currentBulletIndex	= Prefs.GetInt(PrefsKeys.CurrentBulletIndex, currentBulletIndex);
		currentArmIndex		= Prefs.GetInt(PrefsKeys.CurrentArmIndex, currentArmIndex);

		singleModeBestScore	= LoadArray(PrefsKeys.SingleModeBestScore, singleModeBestScore);
		bulletCount			= LoadArray(PrefsKeys.BulletCount, bulletCount);

		multiScore			= Prefs.GetInt(PrefsKeys.MultiScore, multiScore);
	}

	public void SaveData()
	{
		Prefs.SetInt(PrefsKeys.UserLevel, level);
		Prefs.SetInt(PrefsKeys.UserExp, expValue);
		Prefs.SetInt(PrefsKeys.UserGold, gold);
		Prefs.SetInt(PrefsKeys.UserCash, cash);

		Prefs.SetInt(PrefsKeys.CurrentStageIndex, currentStageIndex);
		SaveArray(PrefsKeys.CurrentMedalTypes, Array.ConvertAll(currentMedalTypes, m => (int)m));

		Prefs.SetInt(PrefsKeys.FirstStagePoint, firstStagePoint);
		Prefs.SetBoolean(PrefsKeys.FirstMissShot, firstMissShot);

		Prefs.SetInt(PrefsKeys.ZoomItemCount, zoomItemCount);
		Prefs.SetInt(PrefsKeys.NoWindItemCount, noWindItemCount);

		Prefs.SetBoolean(PrefsKeys.IsAutoRepair, isAutoRepair);
		SaveArray(PrefsKeys.RiffleDurability, riffleDurability);

		Prefs.SetInt(PrefsKeys.CurrentRiffleIndex, currentRiffleIndex);
		Prefs.SetInt(PrefsKeys.CurrentBulletIndex, currentBulletIndex);
		Prefs.SetInt(PrefsKeys.CurrentArmIndex, currentArmIndex);

		SaveArray(PrefsKeys.SingleModeBestScore, singleModeBestScore);
		SaveArray(PrefsKeys.BulletCount, bulletCount);

		Prefs.SetInt(PrefsKeys.MultiScore, multiScore);
	}

	// Saved as "1,2,3"; entries the save does not have keep their defaults.
	int[] LoadArray(PrefsKeys key, int[] defaultValues)
	{
		// Works on a copy so the array passed in is not written. For example, defaults [0,0,0]
		// with "5,7" saved give [5,7,0], and "1,2,3,4" gives [1,2,3]; int.Parse throws on an item
		// that is not a number.
		int[] values = (int[])defaultValues.Clone();
		string saved = Prefs.GetString(key, string.Empty);
		if (saved.Length == 0)
			return values;

		string[] items = saved.Split(',');
		for (int i = 0; i < items.Length && i < values.Length; i++)
		{
			values[i] = int.Parse(items[i]);
		}

		return values;
	}

	void SaveArray(PrefsKeys key, int[] values)
	{
		// An empty array saves an empty string, which LoadArray treats as nothing saved.
		Prefs.SetString(key, string.Join(",", values));
	}
	#endregion

	#region Currency / Exp
	public void SetUserCash(int value, string reason)
	{
		cash += value;
		SaveData();
	}

	public void SetUserGold(int value, string reason)
	{
		gold += value;
		SaveData();
	}

	/// <summary>
	/// Adds the exp, then keeps raising the level while it is below max and the exp within the
	/// level reaches that level's need. For example, with expTable {100,200,300}, level 1 and exp
	/// 0, adding 350 goes to level 2 (350 &gt;= 100), then to level 3 (250 &gt;= 200), and stops
	/// because 3 is max; the method returns true.
	/// </summary>
	public bool SetUserExpIsLevelUp(int exp)
	{
		GameDataBase dataBase = GameDataBase.GetInstance();
		int beforeLevel = level;

		expValue += exp;
		while (!dataBase.IsMaxLevel(level) && dataBase.DisplayExp(level, expValue) >= dataBase.DisplayNextExp(level))
		{
			level++;
		}

		return level > beforeLevel;
	}
	#endregion

	#region Equipment
	public RifleData GetEquipRifleData()
	{
		return GameDataBase.GetInstance().GetRifleData(currentRiffleIndex);
	}

	public BulletData GetEquipBulletDate()
	{
		return GameDataBase.GetInstance().GetBulletData(currentBulletIndex);
	}

	ArmData GetEquipArmData()
	{
		return GameDataBase.GetInstance().armDatase[currentArmIndex];
	}

	public float GetAddReloadSpeed()
	{
		return GetEquipRifleData().reloadSpeed + GetEquipArmData().reloadSpeed;
	}

	public float GetAddBulletSpeed()
	{
		// For example, a power of 25 adds 2.5.
		return GetEquipRifleData().power / 10f;
	}

	public float GetDecreaseWindPower()
	{
		return GetEquipBulletDate().decreaseWind;
	}

	// Repairs the worn equipped rifle, with cash when the rifle is priced in Dia, else with gold.
	public bool autoRifleRepair()
	{
		RifleData rifleData = GetEquipRifleData();
		int durability = riffleDurability[currentRiffleIndex];

		if (!isAutoRepair || rifleData.durability < 0 || durability >= rifleData.durability)
			return false;

		int diaPrice = rifleData.GetRepairPriceDia(durability);
		int goldPrice = rifleData.GetRepairPriceGold(durability);

		if (diaPrice > 0)
		{
			if (cash < diaPrice)
				return false;

			cash -= diaPrice;
		}
		else
		{
			if (gold < goldPrice)
				return false;

			gold -= goldPrice;
		}

		riffleDurability[currentRiffleIndex] = rifleData.durability;
		SaveData();

		return true;
	}
	#endregion

	#region Score
	/// <summary>
	/// Sums the best score of every single-mode entry.
	/// </summary>
	public int GetTotalSingleModeScore()
	{
		int total = 0;
		for (int i = 0; i < singleModeBestScore.Length; i++)
		{
			total += singleModeBestScore[i];
		}

		return total;
	}

	public int GetMultiScore()
	{
		return multiScore;
	}

	public void SetMultiScore(int score)
	{
		// Adds to the stored score rather than replacing it.
		multiScore += score;
		SaveData();
	}
	#endregion
}
