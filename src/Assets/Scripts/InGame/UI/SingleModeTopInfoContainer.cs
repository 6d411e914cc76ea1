using UnityEngine;

public class SingleModeTopInfoContainer : MonoBehaviour
{
    public UILabel remainBulletLabel;

    public void Initialize(long bestScore)
    {
    }

    public void InitializeMini(int limitBullet)
    {
    }

    public void AddScore(int score)
    {
    }
}
