using UnityEngine;
using System;

public class NetworkManager : MonoBehaviour
{
	static NetworkManager _instance;

	public Action OnDisconnectedRival;
	public Action OnDisconnected;

	public NetworkPlayerInfo myPlayer;
	public NetworkPlayerInfo rivalPlayer;

	public bool isDeathMatch;
	public bool isDisconnectedRival;
	public bool isConnected;
	public bool isFirstPlayer;
	public bool isMyTurn;
	public bool isMyWin;
	public bool isRivalLoadingComplete;

	public int myScore;
	public int rivalScore;

	public float turnCount;
	public int setTurn;
	public int[] turnWinInfo = new int[3];

	public float mainPlayerDMDist;
	public float rivalPlayerDMDist;

	public static NetworkManager Instance
	{
		get
		{
			if(null == _instance)
			{
				// I don't have an instance in memory
				// Check if there isn't one in the scene. I could have accidentally made a prefab for it.
				_instance = FindObjectOfType<NetworkManager>();
				if (!_instance)
				{
					// If not, instantiate on and mark it as never destroy.
					GameObject o = new GameObject();
					o.name = "NetworkManager";
					_instance = o.AddComponent(typeof(NetworkManager)) as NetworkManager;
					DontDestroyOnLoad(o);
				}
			}

			return _instance;
		}
	}

#region Packet
	public void SetEventRecvFunction<T>(PacketHeader header, Action<T> func)
	{
	}

	public void SendPacket<T>(T packet)
	{
	}

	public void SendLoadingCompelte()
	{
	}
#endregion

#region Room
	public void LeaveRoom()
	{
	}

	public void ResetBattleInfo()
	{
	}

	public void ResetScore()
	{
	}
#endregion
}
