/*
 * Keeps game-wide mode and counters in one GameManager component; Instance finds an existing one
 * in the scene or creates an object kept across scene loads.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	static GameManager _instance;

	public GamePlayMode	gamePlayMode;

	public int			showedInterstitialAdCount;

	public int			multiStartNeedPrice;
	public int			multiWinPrice;

	public bool			isPurchasing;

	public static GameManager Instance
	{
		get
		{
			if(null == _instance)
			{
				_instance = FindObjectOfType<GameManager>();
				if (!_instance)
				{
					GameObject o = new GameObject();
					o.name = "GameManager";
					_instance = o.AddComponent(typeof(GameManager)) as GameManager;
					DontDestroyOnLoad(o);
				}
			}

			return _instance;
		}
	}
}
