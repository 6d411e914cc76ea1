// Stand-in for NGUI's UIEventListener: the onPress delegate of an object; Press is what a touch on it calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    public void Press(bool state)
    {
        if (onPress != null)
            onPress(gameObject, state);
    }
}
