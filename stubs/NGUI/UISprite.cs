// Stand-in for NGUI's UISprite: sprite name, fill, colour and gradient flag, plain fields (nothing is drawn).
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
    public Color color = Color.white;
    public bool applyGradient;
}
