/// <summary>
/// Row that GameDataBase.GetMenuLimitedData matches by mode name, holding a level, title and
/// message.
/// </summary>
public class MenuLimitedData
{
	public string	mode;
	public int		level;

	public string	title;
	public string	message;
}
