public enum MainLobbyMenu
{
	SingleStage,
	SingleMode,
	Multi,
	ItemShop,
	ChargeShop,

	Size,
}
