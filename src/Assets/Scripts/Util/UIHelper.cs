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

	public static Color ColorPercentFromBinary(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
}
