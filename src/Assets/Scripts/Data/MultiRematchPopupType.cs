/// <summary>
/// Rematch popup kinds, an OK-and-cancel one and a cancel-only one.
/// </summary>
public enum MultiRematchPopupType
{
	MB_OKCancle,
	MB_Cancle,
}
