/// <summary>
/// Packet kinds sent between players, with the Rematch kinds grouped after the turn ones.
/// </summary>
public enum PacketHeader
{
	LoadingCompelte,

	StartWait,
	EquipWeapon,
	EquipWeaponCancel,
	MoveAim,
	ShootBullet,
	ChangeWeapon,
	EmoticonChat,
	TurnTimeOut,

	RematchRequest,
	RematchRequestCancel,
	RematchAccept,
	RematchCancel,
	RematchStart,
}
