/// <summary>
/// Stage outcome: NotYet while play continues, then Success or Fail.
/// </summary>
public enum StageEndState
{
	NotYet,
	Success,
	Fail,
}
