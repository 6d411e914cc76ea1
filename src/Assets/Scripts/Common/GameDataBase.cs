/*
 * Holds the game's tables from the Data/GameData text resource behind one lazily created instance.
 * LoadData parses the JSON with LitJson into a second GameDataBase and copies its fields over, so
 * the object GetInstance returns stays the same. Until LoadData runs, the lists are empty and
 * expTable has no entries. The exp helpers read expTable[i] as the exp that level i+1 needs to
 * reach the next level.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GameDataBase
{
	static GameDataBase _instance;

	public List<StageData>			stageDatase			= new List<StageData>();
	public List<SingleModeData>		singleModeDatase	= new List<SingleModeData>();
	public List<StageData>			multiStageDatase	= new List<StageData>();
	public List<RifleData>			rifleDatase			= new List<RifleData>();
	public List<BulletData>			bulletDatase		= new List<BulletData>();
	public List<ArmData>			armDatase			= new List<ArmData>();
	public List<HelpItemData>		helpItemDatase		= new List<HelpItemData>();
	public List<MenuLimitedData>	menuLimitedDatase	= new List<MenuLimitedData>();

	// exp each level needs to reach the next; the last level is the max level
	public int[]					expTable			= new int[0];

	public int						interstitialAdGameCount;
	public int						rewardVideoPrice;
	public string					marketUrl;

	public static GameDataBase GetInstance()
	{
		if (null == _instance)
		{
			_instance = new GameDataBase();
		}

		return _instance;
	}

	public void LoadData()
	{
		TextAsset textAsset = Resources.Load("Data/GameData") as TextAsset;
		GameDataBase data = JsonMapper.ToObject<GameDataBase>(textAsset.text);

		stageDatase				= data.stageDatase;
		singleModeDatase		= data.singleModeDatase;
		multiStageDatase		= data.multiStageDatase;
		rifleDatase				= data.rifleDatase;
		bulletDatase			= data.bulletDatase;
		armDatase				= data.armDatase;
		helpItemDatase			= data.helpItemDatase;
		menuLimitedDatase		= data.menuLimitedDatase;
		expTable				= data.expTable;

		interstitialAdGameCount	= data.interstitialAdGameCount;
		rewardVideoPrice		= data.rewardVideoPrice;
		marketUrl				= data.marketUrl;
	}

	#region Item
	public RifleData GetRifleData(int index)
	{
		return rifleDatase[index];
	}

	public BulletData GetBulletData(int index)
	{
		return bulletDatase[index];
	}

	public MenuLimitedData GetMenuLimitedData(GamePlayMode mode)
	{
		// Matches by the mode's enum name; Find returns null when no row has it.
		return menuLimitedDatase.Find(data => data.mode == mode.ToString());
	}
	#endregion

	#region Exp
	// exp within the level, from the total exp
	public float DisplayExp(int level, int exp)
	{
		// Sums the table entries for the levels below. For example, with expTable {100, 200},
		// level 3 and exp 350 gives 350 - 300 = 50.
		int levelStartExp = 0;
		for (int i = 0; i < level - 1; i++)
		{
			levelStartExp += expTable[i];
		}

		return exp - levelStartExp;
	}

	// exp the level needs
	public float DisplayNextExp(int level)
	{
		return expTable[level - 1];
	}

	public bool IsMaxLevel(int level)
	{
		// With three table entries, level 3 and above counts as max.
		return level >= expTable.Length;
	}
	#endregion
}
