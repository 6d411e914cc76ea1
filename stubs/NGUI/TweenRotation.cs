// Stand-in for NGUI's TweenRotation: only its enabled flag is used.
public class TweenRotation : UITweener
{
}
