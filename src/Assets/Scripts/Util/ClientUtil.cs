using UnityEngine;

public static class ClientUtil
{
	// The nearest T on the child or one of its parents.
	public static T FindParentsByType<T>(Transform child) where T : Component
	{
		for (Transform trans = child; trans != null; trans = trans.parent)
		{
			T component = trans.GetComponent<T>();
			if (component != null)
				return component;
		}

		return null;
	}
}
