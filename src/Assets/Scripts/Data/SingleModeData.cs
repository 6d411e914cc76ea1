/// <summary>
/// Single-mode entry: its index and the stage it plays.
/// </summary>
public class SingleModeData
{
	public int			index;
	public StageData	stageData;
}
