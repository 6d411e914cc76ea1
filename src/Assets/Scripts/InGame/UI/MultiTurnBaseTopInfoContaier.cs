/*
 * Top bar for a two-player turn game, where index 0 is this player and 1 the rival. ResetTimmer
 * picks whose timer label counts, StartTimmer and PauseTimmer switch the countdown, and Update
 * sends eventListenerFunction once when it runs out. Score and shoot-off labels are set per side.
 */
using UnityEngine;

public class MultiTurnBaseTopInfoContaier : MonoBehaviour
{
    public GameObject eventListener;
    public string eventListenerFunction;

    public MultiTurnBasePlayerInfo[] playerInfos;

    public UILabel setLabel;
    public UILabel offlineBattleSetLabel;

    public float turnTime = 20f;

    float remainTime;
    bool isTimerRun;
    MultiTurnBasePlayerInfo timerPlayer;

    public void Initialize()
    {
        bool isOfflineBattle = GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle;

        playerInfos[0].Initialize(NetworkManager.Instance.myPlayer, "PLAYER1");
        playerInfos[1].Initialize(NetworkManager.Instance.rivalPlayer, "PLAYER2");

        // Offline battle hides the timers and shows its own set label.
        setLabel.gameObject.SetActive(!isOfflineBattle);
        offlineBattleSetLabel.gameObject.SetActive(isOfflineBattle);
        foreach (MultiTurnBasePlayerInfo playerInfo in playerInfos)
        {
            playerInfo.timerLabel.gameObject.SetActive(!isOfflineBattle);
        }
    }

#region Timer
    public void ResetTimmer(bool isMine)
    {
        isTimerRun = false;
        remainTime = turnTime;
        // Resets without starting; StartTimmer must follow.
        timerPlayer = playerInfos[isMine ? 0 : 1];
        timerPlayer.timerLabel.text = turnTime.ToString("0");
    }

    public void PauseTimmer()
    {
        isTimerRun = false;
    }

    public void StartTimmer()
    {
        isTimerRun = true;
    }

    void Update()
    {
        if (!isTimerRun)
            return;

        remainTime -= Time.deltaTime;
        // 12.3 seconds shows "13"; the clamp keeps it from going below "0".
        timerPlayer.timerLabel.text = Mathf.CeilToInt(Mathf.Max(remainTime, 0)).ToString();

        if (remainTime <= 0)
        {
            // Cleared before sending, so the message goes out once.
            isTimerRun = false;
            eventListener.SendMessage(eventListenerFunction);
        }
    }
#endregion

#region Score
    public void ResetScore(bool isMine, int score)
    {
        playerInfos[isMine ? 0 : 1].scoreLabel.text = score.ToString();
    }

    public void SetShootOffValue(bool isMine, float value)
    {
        // float.MaxValue marks a miss; other values show up to two decimals, 2.346 as "2.35".
        playerInfos[isMine ? 0 : 1].shootOffLabel.text = (value == float.MaxValue ? "MISS" : value.ToString("0.##"));
    }

    public void ResetShootOfValue(bool isMine)
    {
        playerInfos[isMine ? 0 : 1].shootOffLabel.text = "-";
    }
#endregion
}
