/*
 * Score label plus either the best score (Initialize) or remaining bullets (InitializeMini); each
 * hides the other label.
 */
using UnityEngine;

public class SingleModeTopInfoContainer : MonoBehaviour
{
    public UILabel scoreLabel;
    public UILabel bestScoreLabel;
    public UILabel remainBulletLabel;

    public void Initialize(long bestScore)
    {
        scoreLabel.text = "0";
        bestScoreLabel.text = bestScore.ToString();
        bestScoreLabel.gameObject.SetActive(true);
        remainBulletLabel.gameObject.SetActive(false);
    }

    public void InitializeMini(int limitBullet)
    {
        scoreLabel.text = "0";
        remainBulletLabel.text = limitBullet.ToString();
        remainBulletLabel.gameObject.SetActive(true);
        bestScoreLabel.gameObject.SetActive(false);
    }

    public void AddScore(int score)
    {
        // Shows the passed total; it does not add.
        scoreLabel.text = score.ToString();
    }
}
