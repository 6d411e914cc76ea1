using UnityEngine;
using System.Collections.Generic;

public static class Common
{
	#region Game Info
	public static UserInfo			mainUserInfo;
	public static UserInfo			rivalUserInfo;

	public static StageData			nowStageData;
	public static SingleModeData	singleModeData;

	public static InGameManager		InGmaeManager;
	public static GameObject		AttachTargetObject;
	#endregion

	#region Game Values
	public static float		flyAdjustValue			= 1f;
	public static float		windPowerAdjustValue	= 0.01f;

	// percent chance of a bonus target per turn, then of it being a cash box
	public static float		apearBonusTargetPer		= 30f;
	public static float		apearCashTargetPer		= 10f;

	// win prize of Multi_1, Multi_2, Multi_3
	public static int[]		multiPrize				= new int[] { 500, 1000, 2000 };

	// cash for the 1st, 2nd, 3rd.. continue
	public static int[]		stageContinueCashValue	= new int[] { 10, 20, 30 };
	public static int		stageContinueAddBullet	= 3;

	// reward video multiplies the stage clear gold, from this stage index on
	public static int		stageClearBonusCoinReward			= 3;
	public static int		showStageClearBonusCoinRewardButton	= 1;
	#endregion

	#region Resource
	static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

	public static Object ResourceLoad(string path, FileType fileType = FileType.prefab, bool isCache = false)
	{
		Object resource;
		if (resourceCache.TryGetValue(path, out resource))
			return resource;

		resource = Resources.Load(path);
		if (isCache && resource != null)
		{
			resourceCache[path] = resource;
		}

		return resource;
	}

	public static void ResourceUnload(string path)
	{
		Object resource;
		if (!resourceCache.TryGetValue(path, out resource))
			return;

		resourceCache.Remove(path);
		if (!(resource is GameObject))
		{
			Resources.UnloadAsset(resource);
		}
	}
	#endregion
}
