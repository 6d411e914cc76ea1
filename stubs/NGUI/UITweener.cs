// Stand-in for NGUI's UITweener (base of the tweens): no animation over time; a play jumps to the end value.
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public void ResetToBeginning()
    {
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
        Sample(1f);
    }

    protected virtual void Sample(float factor)
    {
    }
}
