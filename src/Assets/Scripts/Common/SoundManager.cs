/*
 * Tracks sound state without playing audio: the chosen background music and the looping effects
 * running, in one component found or created through Instance. PlaySFX does nothing when the SFX
 * setting is off, and otherwise records only looping effects, by name, until StopSFX removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	static SoundManager _instance;

	public string			bgmName;
	public bool				isPlayBGM;

	public HashSet<string>	loopSFXNames	= new HashSet<string>();

	public static SoundManager Instance
	{
		get
		{
			if(null == _instance)
			{
				_instance = FindObjectOfType<SoundManager>();
				if (!_instance)
				{
					GameObject o = new GameObject();
					o.name = "SoundManager";
					_instance = o.AddComponent(typeof(SoundManager)) as SoundManager;
					DontDestroyOnLoad(o);
				}
			}

			return _instance;
		}
	}

	#region BGM
	public void InitializeBGM()
	{
		bgmName = "bgm_main";
		isPlayBGM = true;
	}

	public void StopBGM()
	{
		isPlayBGM = false;
	}
	#endregion

	#region SFX
	public void PlaySFX(string name, float value = 0, bool isLoop = false)
	{
		if (!Prefs.GetBoolean(PrefsKeys.SettingSFX, true))
			return;

		if (isLoop)
		{
			// Because this is a set, a name started twice is held once and a single StopSFX clears
			// it.
			loopSFXNames.Add(name);
		}
	}

	public void StopSFX(string name)
	{
		loopSFXNames.Remove(name);
	}

	public void PreloadSFX(string name)
	{
	}
	#endregion
}
