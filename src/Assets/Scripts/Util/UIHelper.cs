using UnityEngine;

public static class UIHelper
{
	public static void ResetForwardTweener(GameObject go, bool b)
	{
		if (!b)
			return;

		foreach (UITweener tweener in go.GetComponents<UITweener>())
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}

	// Closes a popup and calls its listener back with the function, if it has one.
	public static void ClosePopup(GameObject popup, GameObject listener, string function)
	{
		popup.SetActive(false);
		Object.Destroy(popup);

		if (null != listener && !string.IsNullOrEmpty(function))
			listener.SendMessage(function);
	}

	public static Color ColorPercentFromBinary(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
}
