/// <summary>
/// Medal grades; Size, equal to three, also marks a stage without a medal in UserInfo.
/// </summary>
public enum MedalType
{
	BronzeMedal,
	SilverMedal,
	GoldMedal,

	Size,
}
