/*
 * Records whether the screen is as tall as an iPhone X, in a component found or created once
 * through Instance. Initialize sets the flag from the long side divided by the short side; for
 * example, 1920 by 1080 gives 1.78, under the 2.1 bound.
 */
using UnityEngine;
using System;

public class PlatformToolsManager : MonoBehaviour
{
	static PlatformToolsManager _instance;

	public bool		isiPhoneXDevice;

	public static PlatformToolsManager Instance
	{
		get
		{
			if(null == _instance)
			{
				_instance = FindObjectOfType<PlatformToolsManager>();
				if (!_instance)
				{
					GameObject o = new GameObject();
					o.name = "PlatformToolsManager";
					_instance = o.AddComponent(typeof(PlatformToolsManager)) as PlatformToolsManager;
					DontDestroyOnLoad(o);
				}
			}

			return _instance;
		}
	}

	public void Initialize()
	{
		// iPhone X : 2436 x 1125 (2.16)
		float aspect = (float)Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height);
		isiPhoneXDevice = aspect >= 2.1f;
	}
}
