/*
 * Settings a target container holds for hits: effect, sound, destroy score, rebuild flags and a
 * destroy or rebuild delay that defaults to -1.
 */
using UnityEngine;

public class TargetBoardContatiner : MonoBehaviour
{
    public GameObject targetHitEffect;
    public string targetHitSoundName;

    public int targetDestoryScore;
    public bool isWeakTarget;
    public bool isReBuildTarget;
    public bool isReBuildTargetGroup;
    public float damagedDestroyTime = -1f;
}
