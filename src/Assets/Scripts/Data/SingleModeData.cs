public class SingleModeData
{
	public int		index;
}
