using UnityEngine;

namespace Assets.Scripts.Util
{
	public static class FMUtil
	{
		public static string FormatComma(int value)
		{
			return value.ToString("#,##0");
		}

		// Plays every tween of the object and its children again from the beginning.
		public static void ResetTweener(GameObject go)
		{
			foreach (UITweener tweener in go.GetComponentsInChildren<UITweener>(true))
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
	}
}
