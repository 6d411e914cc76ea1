/*
 * Fills the match result panel. The result line and the set summary appear first; after a
 * one-second wait come the gold change and the battle points. ShowResult and
 * ShowResultOfflineBattle are coroutines and only do their work when run with StartCoroutine.
 * Reset clears every label, hides both buttons and re-enables the rematch button before the panel
 * is used again.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Util;

public class MultiResultController : MonoBehaviour
{
    public GameObject CloseButton;
    public GameObject rematchButton;
    public UISprite rematchButtonBG;

    public UILabel resultLabel;
    public UILabel setResultLabel;
    public UILabel prizeLabel;
    public UILabel battlePointLabel;

    public IEnumerator ShowResult(bool isMyWin, int[] turnWinInfo, bool isRivalDisconnected)
    {
        resultLabel.text = StringDatabase.GetString(isMyWin ? "UI_MultiResultWin" : "UI_MultiResultLose");
        if (isRivalDisconnected)
        {
            resultLabel.text += "\n" + StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival");
        }
        setResultLabel.text = GetSetResultText(turnWinInfo);

        yield return new WaitForSeconds(1);

        if (isMyWin)
        {
            prizeLabel.text = "+" + FMUtil.FormatComma(GameManager.Instance.multiWinPrice);
            // Battle points are picked by the mode's distance from Multi_1 in Common.multiPrize.
            // For example, the third mode gives index 2, which is 2000.
            battlePointLabel.text = "+" + FMUtil.FormatComma(Common.multiPrize[(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1]);
        }
        else
        {
            // A loss shows the entry fee as spent and gives no battle points.
            prizeLabel.text = "-" + FMUtil.FormatComma(GameManager.Instance.multiStartNeedPrice);
            battlePointLabel.text = "+0";
        }
    }

    public IEnumerator ShowResultOfflineBattle(bool isMyWin, int[] turnWinInfo)
    {
        resultLabel.text = string.Format(StringDatabase.GetString("UI_OfflineBattleWinner"), (isMyWin ? "PLAYER1" : "PLAYER2"));
        setResultLabel.text = GetSetResultText(turnWinInfo);

        yield return new WaitForSeconds(1);
    }

    // The sets from the first player's side: 0 won, 1 lost, 2 drawn, -1 not played.
    string GetSetResultText(int[] turnWinInfo)
    {
        string[] setResultKeys = new string[] { "UI_MultiSetWin", "UI_MultiSetLose", "UI_MultiSetDraw" };
        string setResult = string.Empty;
        foreach (int winInfo in turnWinInfo)
        {
            if (winInfo >= 0)
            {
                // Each value must be 0, 1 or 2, or else negative. For example, {0, 2, -1} gives
                // the win text, " / ", then the draw text; the separator only goes between
                // entries.
                setResult += (setResult.Length > 0 ? " / " : string.Empty) + StringDatabase.GetString(setResultKeys[winInfo]);
            }
        }
        return setResult;
    }

    public void Reset()
    {
        resultLabel.text = setResultLabel.text = prizeLabel.text = battlePointLabel.text = string.Empty;
        CloseButton.SetActive(false);
        rematchButton.SetActive(false);
        rematchButton.GetComponent<UIButton>().isEnabled = true;
    }
}
