// Stand-in for NGUI's TweenAlpha: only its enabled flag is used.
public class TweenAlpha : UITweener
{
}
