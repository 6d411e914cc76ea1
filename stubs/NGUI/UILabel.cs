// Stand-in for NGUI's UILabel: the text and its colours, plain fields (nothing is drawn).
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
    public Color effectColor = Color.black;
}
