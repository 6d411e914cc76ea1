/*
 * Shows a stage's description, a running score and the bullet limit; AddScore adds to its own
 * total, and the bullet label is set only in Initialize.
 */
using UnityEngine;

public class StageInfoTopInfoContainer : MonoBehaviour
{
    public UILabel descLabel;
    public UILabel scoreLabel;
    public UILabel remainBulletLabel;

    int score;

    public void Initialize(string desc, int limitBullet)
    {
        score = 0;
        descLabel.text = desc;
        scoreLabel.text = score.ToString();
        remainBulletLabel.text = limitBullet.ToString();
    }

    public void AddScore(int addScore)
    {
        score += addScore;
        scoreLabel.text = score.ToString();
    }
}
