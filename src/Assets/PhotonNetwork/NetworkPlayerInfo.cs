public class NetworkPlayerInfo
{
	public string DisplayName;
}
