/// <summary>
/// Lobby menus; Size counts the two menus listed before it.
/// </summary>
public enum MainLobbyMenu
{
	Multi,
	ItemShop,

	Size,
}
