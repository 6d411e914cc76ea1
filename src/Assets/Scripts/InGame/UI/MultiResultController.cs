using UnityEngine;
using System.Collections;

public class MultiResultController : MonoBehaviour
{
    public GameObject CloseButton;
    public GameObject rematchButton;
    public UISprite rematchButtonBG;

    public IEnumerator ShowResult(bool isMyWin, int[] turnWinInfo, bool isRivalDisconnected)
    {
        yield break;
    }

    public IEnumerator ShowResultOfflineBattle(bool isMyWin, int[] turnWinInfo)
    {
        yield break;
    }

    public void Reset()
    {
    }
}
