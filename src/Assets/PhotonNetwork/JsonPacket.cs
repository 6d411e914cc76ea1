/*
 * Plain data classes for the network messages exchanged between players, each deriving from a base
 * that carries a header string. Several messages carry nothing beyond that header, so the header
 * alone tells the receiver what happened.
 */
using UnityEngine;

public class JsonPacketBase
{
	/// <summary>
	/// Shared by every packet type, so a receiver can read it before knowing which subclass a
	/// message holds.
	/// </summary>
	public string		header;
}

public class Packet_PlayerInfo : JsonPacketBase 
{
	public int			rifleIndex;
	public int			bulletIndex;
	public int			armIndex;
	
	public string		countryCode;

	public int			gold;
}

public class FirstStartCheck_Packet:JsonPacketBase
{
	public int checkNo;

	public string countryCode;
}

public class Packet_LoadingCompelte : JsonPacketBase 
{
	// None
}

public class Packet_StartWait : JsonPacketBase 
{
	/// <summary>
	/// Each vector travels as three separate string components rather than floats, so the receiver
	/// must parse each one back into a number.
	/// </summary>
	public string		windX;
	public string		windY;
	public string		windZ;
}

public class Packet_EquipWeapon : JsonPacketBase 
{
	// None
}

public class Packet_EquipWeaponCancel : JsonPacketBase 
{
	// None
}

public class Packet_MoveAim : JsonPacketBase 
{
	public string		rotX;
	public string		rotY;
	public string		rotZ;
}

public class Packet_ShootBullet : JsonPacketBase 
{
	/// <summary>
	/// Carries two vectors: the aim rotation at the moment of firing and the point the shot hit,
	/// both split into string components.
	/// </summary>
	public string		rotX;
	public string		rotY;
	public string		rotZ;

	public string		hitX;
	public string		hitY;
	public string		hitZ;
}

public class Packet_ChangeWeapon : JsonPacketBase 
{
	public int			rifleIndex;
	public int			bulletIndex;
	public int			armIndex;
}

public class Packet_TurnTimeOut : JsonPacketBase 
{
	// None
}

public class Packet_EmoticonChat : JsonPacketBase 
{
	public int			emoticonIndex;
}

public class Packet_RematchRequest : JsonPacketBase 
{
	// None
}

public class Packet_RematchRequestCancel : JsonPacketBase 
{
	// None
}

public class Packet_RematchAccept : JsonPacketBase 
{
	// None
}

public class Packet_RematchCancel : JsonPacketBase 
{
	// None
}

public class Packet_RematchStart : JsonPacketBase 
{
	// None
}
