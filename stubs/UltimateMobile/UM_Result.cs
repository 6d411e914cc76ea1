// Stand-in for Ultimate Mobile's UM_Result: whether a game-service request succeeded.
public class UM_Result
{
    public bool IsSucceeded;

    public UM_Result(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }
}
