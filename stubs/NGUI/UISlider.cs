// Stand-in for NGUI's UISlider: the value, a plain field.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value;
}
