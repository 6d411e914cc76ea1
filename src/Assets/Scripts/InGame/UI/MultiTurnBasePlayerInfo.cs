/*
 * Shows one player's name, flag, score, set trophies and a timed emoticon on the turn-based match
 * screen. Initialize clears all of these and falls back to defaultName when there is no player.
 * SetWinTrophy counts the sets won, and SetEmoticon restarts the emoticon display.
 */
using UnityEngine;
using System.Collections;

public class MultiTurnBasePlayerInfo : MonoBehaviour
{
    public UILabel nameLabel;
    public UISprite flagSprite;
    public UILabel scoreLabel;
    public UILabel timerLabel;
    public UILabel shootOffLabel;
    public UILabel trophyLabel;
    public UISprite emoticonSprite;

    public float emoticonShowTime = 3f;

    int winCount;

    public void Initialize(NetworkPlayerInfo player, string defaultName)
    {
        nameLabel.text = (player != null ? player.DisplayName : defaultName);
        // The flag stays blank when the player or their country code is missing; a code that
        // CountryCodeDatabase does not know gives flag_none.
        flagSprite.spriteName = (player != null && player.countryCode != null ? CountryCodeDatabase.GetNationalFlagName(player.countryCode) : string.Empty);
        scoreLabel.text = "0";
        shootOffLabel.text = string.Empty;
        winCount = 0;
        trophyLabel.text = winCount.ToString();
        emoticonSprite.gameObject.SetActive(false);
    }

    public void SetWinTrophy(bool isWin)
    {
        if (isWin)
        {
            winCount++;
        }
        trophyLabel.text = winCount.ToString();
    }

    public void SetEmoticon(int emoticonIndex)
    {
        // Cancels the previous emoticon's hide timer, so a new emoticon stays up for the full
        // emoticonShowTime. This also stops any other coroutine running on this component.
        StopAllCoroutines();
        StartCoroutine(ShowEmoticon(emoticonIndex));
    }

    IEnumerator ShowEmoticon(int emoticonIndex)
    {
        emoticonSprite.spriteName = "emoticon_" + emoticonIndex;
        emoticonSprite.gameObject.SetActive(true);

        yield return new WaitForSeconds(emoticonShowTime);

        emoticonSprite.gameObject.SetActive(false);
    }
}
