/// <summary>
/// Help item table row that holds only a limit level.
/// </summary>
public class HelpItemData
{
	public int		limitLevel;
}
