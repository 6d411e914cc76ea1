// Stand-in for NGUI's TweenPosition: the transform's localPosition is set to from (reset) or to (play forward).
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = factor < 1f ? from : to;
    }
}
