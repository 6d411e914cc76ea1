/// <summary>
/// Keys for Prefs; each member's name is the stored PlayerPrefs key, so renaming a member loses its
/// saved value.
/// </summary>
public enum PrefsKeys
{
	#region Setting
	Vibrate,
	SettingSFX,
	ReviewPopupShowCount,
	#endregion

	#region UserInfo
	UserLevel,
	UserExp,
	UserGold,
	UserCash,
	CurrentStageIndex,
	CurrentMedalTypes,
	FirstStagePoint,
	FirstMissShot,
	ZoomItemCount,
	NoWindItemCount,
	IsAutoRepair,
	RiffleDurability,
	CurrentRiffleIndex,
	CurrentBulletIndex,
	CurrentArmIndex,
	SingleModeBestScore,
	BulletCount,
	MultiScore,
	#endregion
}
