/*
 * Holds the state of one two-player match and relays JSON packets through Room. The Instance
 * getter reuses a NetworkManager already in the scene, or else creates one on a persistent
 * GameObject. JoinRoom hands OnRecvPacket and OnLeftRival to Room and creates both player infos.
 * Each incoming packet is parsed once for its header: a LoadingCompelte header only sets a flag,
 * and any other header goes to the handler registered for it with SetEventRecvFunction.
 * ResetBattleInfo puts the per-match fields back to their unset values before a match starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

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

	Dictionary<string, Action<string>> recvFunctions = new Dictionary<string, Action<string>>();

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
		// When func can take a string as is (T is string), it gets the raw JSON; otherwise a
		// wrapper deserializes the JSON into T first. Registering the same header again replaces
		// the earlier handler.
		recvFunctions[header.ToString()] = func as Action<string> ?? (recvPacketStr => func(JsonMapper.ToObject<T>(recvPacketStr)));
	}

	public void SendPacket<T>(T packet)
	{
		// Nothing is sent unless JoinRoom has run since the last LeaveRoom, so AI and offline
		// matches send nothing.
		if (isConnected)
		{
			Room.Send(JsonMapper.ToJson(packet));
		}
	}

	public void SendLoadingCompelte()
	{
		Packet_LoadingCompelte sendPacket = new Packet_LoadingCompelte();
		sendPacket.header = PacketHeader.LoadingCompelte.ToString();
		SendPacket<Packet_LoadingCompelte>(sendPacket);
	}

	void OnRecvPacket(string recvPacketStr)
	{
		string header = JsonMapper.ToObject<JsonPacketBase>(recvPacketStr).header;
		// LoadingCompelte is handled here and needs no handler; packets with an unregistered
		// header are dropped.
		if (header == PacketHeader.LoadingCompelte.ToString())
		{
			isRivalLoadingComplete = true;
		}
		else if (recvFunctions.ContainsKey(header))
		{
			recvFunctions[header](recvPacketStr);
		}
	}
#endregion

#region Room
	public void JoinRoom()
	{
		Room.Join(OnRecvPacket, OnLeftRival);
		isConnected = true;
		isFirstPlayer = true;

		myPlayer = new NetworkPlayerInfo();
		myPlayer.DisplayName = Room.myName;
		rivalPlayer = new NetworkPlayerInfo();
		rivalPlayer.DisplayName = Room.rivalName;
	}

	public void LeaveRoom()
	{
		Room.Leave();
		isConnected = false;
		myPlayer = rivalPlayer = null;
	}

	void OnLeftRival()
	{
		isDisconnectedRival = true;
		if (null != OnDisconnectedRival)
		{
			OnDisconnectedRival();
		}
	}

	public void ResetBattleInfo()
	{
		isDeathMatch = isDisconnectedRival = isMyWin = isRivalLoadingComplete = false;
		turnCount = 0;
		setTurn = 0;
		for (int i = 0; i < turnWinInfo.Length; i++)
		{
			// -1 marks a set that has not been played, and GetSetResultText skips it; the
			// distances use -1 the same way.
			turnWinInfo[i] = -1;
		}
		mainPlayerDMDist = rivalPlayerDMDist = -1;
		ResetScore();
	}

	public void ResetScore()
	{
		myScore = rivalScore = 0;
	}
#endregion
}
