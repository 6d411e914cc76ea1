using UnityEngine;

public class MultiTurnBasePlayerInfo : MonoBehaviour
{
    public void SetWinTrophy(bool isWin)
    {
    }

    public void SetEmoticon(int emoticonIndex)
    {
    }
}
