/// <summary>
/// States of the in-game flow; the Network_ states follow the local ones.
/// </summary>
public enum InGameFlowState
{
	Initilaize,
	Start,
	Wait,
	FlyBullet,
	ReachedBullet,
	End,

	Network_Wait,
	Network_TurnTimeOut,
	Network_End,
}
