// Stand-in for NGUI's UIButton: isEnabled as a plain field; a press is sent by the host (SendMessage to the handler).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
