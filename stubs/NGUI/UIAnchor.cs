// Stand-in for NGUI's UIAnchor: the pixel offset, a plain field.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
}
