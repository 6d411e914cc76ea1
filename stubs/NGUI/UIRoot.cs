// Stand-in for NGUI's UIRoot (the root of the UI): the screen-fit flags, plain fields.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public bool fitWidth;
    public bool fitHeight;
}
