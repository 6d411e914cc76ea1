/*
 * Simulates the opponent in a multiplayer match. For each AI shot it picks a score and a world
 * position to aim at, and it also supplies a random name, country code and icon. The score depends
 * on the play mode and on mybeforScore. The X/Y position is jittered around a 10-point or 12-point
 * center, and Z is fixed per mode. GetAiTargetPosition stores the chosen score in targetNo, which
 * GetTargetNo reads afterwards, so the position must be requested first.
 */
using UnityEngine;
using System;

public class MultiAIManager : MonoBehaviour
{
	static MultiAIManager _instance;

	public bool 	isMultiAIStart;
	public int 		mybeforScore;

	public int 		targetNo;

	public int   	multiAIWaitingTime = 15;

	/// <summary>
	/// Aim centers used for shots: the 10-point center serves scores 8–10, and the 12-point center
	/// serves scores 11–12.
	/// </summary>
	public float	ai_10PointTargetCenter_x = 0.004f;
	public float	ai_10PointTargetCenter_y = 1.625f;

	public float	ai_12PointTargetCenter_x = 0.004f;
	public float	ai_12PointTargetCenter_y = 2.45f;

	public float	ai_10PointMulti_Easy_TargetCenter_z = 14.9f;
	public float	ai_10PointMulti_Normal_TargetCenter_z = 19.9f;
	public float	ai_10PointMulti_Hard_TargetCenter_z = 29.9f;

	public float	ai_12PointMulti_Easy_TargetCenter_z = 14.9f;
	public float	ai_12PointMulti_Normal_TargetCenter_z = 19.9f;
	public float	ai_12PointMulti_Hard_TargetCenter_z = 29.9f;

	string[]	aiPlayerNames		 = new string[]{"Sophia",	   "Aiden",		"Emma",
															   "Aiden",	   "Olivia",	"Liam",
															   "Ava",	   "Lucas",		"Mia",
															   "Noah",	   "Zoe",		"Mason",
															   "Lily",	   "Ethan",		"Emily",
															   "Caden",	   "Chloe",		"Caden",
															   "Logan",	   "Avery",		"Jack",
															   "Layla",	   "Luke",		"Harper",
															   "James",	   "Ella",		"Jayce",
															   "Amelia",   "Caleb",		"Riley",
															   "Aria",	   "Carter",	"Hailey",
															   "Ryan",	   "Hannah",	"Oliver",
															   "Evelyn",   "Daniel",	"Adalyn",
															   "Henry",	   "Ellie",		"Owen",
															   "Nora",	   "Dylan",		"Grace",
															   "Isaac",	   "Anna",		"Wyatt",
															   "Sarah",	   "Andrew",	"Leah",
															   "Josha",	   "Kylie",		"Eli",
															   "Mila",	   "Claire",	"David",
															   "Samuel",   "Evan",		"Gavin"};

	string[]	aiPlayerCountryCodes = new string[]{"UN", "US"};

	public static MultiAIManager Instance
	{
		get
		{
			if(null == _instance)
			{
				// I don't have an instance in memory
				// Check if there isn't one in the scene. I could have accidentally made a prefab for it.
				_instance = FindObjectOfType<MultiAIManager>();
				if (!_instance)
				{
					// If not, instantiate on and mark it as never destroy.
					GameObject o = new GameObject();
					o.name = "MultiAIManager";
					_instance = o.AddComponent(typeof(MultiAIManager)) as MultiAIManager;
					DontDestroyOnLoad(o);
				}
			}
			
			return _instance;
		}
	}
	
	public void Initialize()
	{
		isMultiAIStart	 = false;
		mybeforScore	 = 0;

		targetNo		 = 0;
	}

	/// <summary>
	/// Unlike Initialize, this leaves targetNo untouched.
	/// </summary>
	public void Reset()
	{
		isMultiAIStart	= false;
		mybeforScore	= 0;
	}

	public Vector3 GetAiTargetPosition()
	{
		Vector3 targetPosition = Vector3.zero;

		float targetX = 0;
		float targetY = 0;

		bool isX;
		bool isY;
		
		// The integer Range excludes its maximum, so each axis gets a 50/50 choice of offset
		// direction.
		if (UnityEngine.Random.Range (0, 2) == 0)
		{
			isY = false;
		}
		else
		{
			isY = true;
		}

		if (UnityEngine.Random.Range (0, 2) == 0)
		{
			isX = false;
		}
		else
		{
			isX = true;
		}

		// Multiplies the offset so that lower scores land farther from the 10-point center.
		int standard = 0;
		
		// 데스 매치 일때는 무조껀 12점
		if (NetworkManager.Instance.isDeathMatch) 
		{
			// In death match the shot is always a 12, spread uniformly within ±0.06 of the
			// 12-point center.
			targetX = UnityEngine.Random.Range (ai_12PointTargetCenter_x - 0.06f, ai_12PointTargetCenter_x + 0.06f);
			targetY = UnityEngine.Random.Range (ai_12PointTargetCenter_y - 0.06f, ai_12PointTargetCenter_y + 0.06f);
			
			targetNo = 12;

		} else 
		{
			if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
			{
				// Range(8, s + 1) is inclusive of s. For example, s = 10 yields 8, 9 or 10, while
				// s = 12 can yield 11 or 12.
				if(mybeforScore >= 8)
				{
					targetNo = UnityEngine.Random.Range(8, mybeforScore + 1);
				}else
				{
					targetNo = UnityEngine.Random.Range(8, 11);
				}

			}else
			{
				// In the other modes, a previous score above 10 always gets 12. A score of exactly
				// 10 yields 10, 11 or 12, and anything lower yields 8–10.
				if (mybeforScore > 10) {
					targetNo = 12;
				} else if (mybeforScore == 10) {
					targetNo = UnityEngine.Random.Range (10, 13);
				} else {
					targetNo = UnityEngine.Random.Range (8, 11);
				}
			}

			float offsetMin = 0.04f;
			float offsetMax = 0.06f;
			
			// Both 11 and 12 aim at the 12-point center. Multi_1 uses a tighter ±0.04 spread,
			// while the other modes use ±0.06.
			if (targetNo > 10) 
			{
				if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
				{
					targetX = UnityEngine.Random.Range (ai_12PointTargetCenter_x - offsetMin, ai_12PointTargetCenter_x + offsetMin);
					targetY = UnityEngine.Random.Range (ai_12PointTargetCenter_y - offsetMin, ai_12PointTargetCenter_y + offsetMin);
				}else
				{
					targetX = UnityEngine.Random.Range (ai_12PointTargetCenter_x - offsetMax, ai_12PointTargetCenter_x + offsetMax);
					targetY = UnityEngine.Random.Range (ai_12PointTargetCenter_y - offsetMax, ai_12PointTargetCenter_y + offsetMax);
				}
			} else 
			{
				// Per-axis distance from the 10-point center works out as follows: 8 gives 2 ×
				// 0.04–0.06 = 0.08–0.12, 9 gives 0.04–0.06, and 10 gives 0–0.03.
				if (targetNo == 8) {
					standard = 2;
				} else if (targetNo == 9) {
					standard = 1;
				} else {
					standard = 1;
					offsetMin = 0.0f;
					offsetMax = 0.03f;
				}
				
				if (isX)
					targetX = ai_10PointTargetCenter_x + UnityEngine.Random.Range (offsetMin, offsetMax) * standard;
				else
					targetX = ai_10PointTargetCenter_x - UnityEngine.Random.Range (offsetMin, offsetMax) * standard;
				
				if (isY)
					targetY = ai_10PointTargetCenter_y + UnityEngine.Random.Range (offsetMin, offsetMax) * standard;
				else
					targetY = ai_10PointTargetCenter_y - UnityEngine.Random.Range (offsetMin, offsetMax) * standard;
			}
		}

		// Rounded to three decimals, so 1.62537 becomes 1.625.
		targetPosition.x = (float)System.Math.Round (targetX, 3);
		targetPosition.y = (float)System.Math.Round (targetY, 3);

		// Multi_1 uses the easy distances and Multi_2 the normal ones. Every other mode, including
		// death match when it is not Multi_1 or Multi_2, falls through to the hard distances.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1) 
		{
			if (targetNo > 10) {
				targetPosition.z = ai_12PointMulti_Easy_TargetCenter_z;
			} else {
				targetPosition.z = ai_10PointMulti_Easy_TargetCenter_z;
			}
		} else if (GameManager.Instance.gamePlayMode == GamePlayMode.Multi_2) 
		{
			if (targetNo > 10) {
				targetPosition.z = ai_12PointMulti_Normal_TargetCenter_z;
			} else {
				targetPosition.z = ai_10PointMulti_Normal_TargetCenter_z;
			}
		}else 
		{
			if (targetNo > 10) {
				targetPosition.z = ai_12PointMulti_Hard_TargetCenter_z;
			} else {
				targetPosition.z = ai_10PointMulti_Hard_TargetCenter_z;
			}
		}
		
		return targetPosition;
	}
	
	public int GetTargetNo()
	{
		// An 11 aims at the 12-point center, so it is reported as 12.
		if (targetNo == 11) 
		{
			return 12;
		}else
			return targetNo;
	}

	public string GetAIPlaterName()
	{
		// The integer Range excludes its maximum, so every index is valid. Repeated names are
		// picked more often.
		return aiPlayerNames [UnityEngine.Random.Range (0, aiPlayerNames.Length)];
	}
	
	public string GetAIPlaterCountryCode()
	{
		return aiPlayerCountryCodes [UnityEngine.Random.Range (0, aiPlayerCountryCodes.Length)];
	}
	
	public Texture2D GetAIPlaterIcon()
	{
		Texture2D icon = Common.ResourceLoad ("Graphics/Texture/man_icon_red", FileType.prefab, true) as Texture2D;
		
		// Picks one of ten textures, icon_0 through icon_9. The "as" cast gives null if the loaded
		// asset is not a Texture2D.
		icon = Common.ResourceLoad ("Graphics/Texture/GooglePlayerIcon/icon_" + UnityEngine.Random.Range (0, 10), FileType.prefab, true) as Texture2D;
		
		return icon;
	}
}
