using UnityEngine;

public class MultiTurnBaseTopInfoContaier : MonoBehaviour
{
    public GameObject eventListener;
    public string eventListenerFunction;

    public MultiTurnBasePlayerInfo[] playerInfos;

    public UILabel setLabel;
    public UILabel offlineBattleSetLabel;

    public void Initialize()
    {
    }

#region Timer
    public void ResetTimmer(bool b)
    {
    }

    public void PauseTimmer()
    {
    }

    public void StartTimmer()
    {
    }
#endregion

#region Score
    public void ResetScore(bool isMine, int score)
    {
    }

    public void SetShootOffValue(bool isMine, float value)
    {
    }

    public void ResetShootOfValue(bool isMine)
    {
    }
#endregion
}
