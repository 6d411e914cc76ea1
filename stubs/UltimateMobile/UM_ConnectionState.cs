// Stand-in for Ultimate Mobile's UM_ConnectionState: the game service's sign-in state.
public enum UM_ConnectionState
{
    CONNECTED,
    DISCONNECTED
}
