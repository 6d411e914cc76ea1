using UnityEngine;

public class MultiRematchPopupDialogController : MonoBehaviour
{
    public static void Create(string title, string desc, MultiRematchPopupType type, GameObject listener, string okFunction, string cancelFunction, bool b)
    {
    }

    public void AndroidBackKey()
    {
    }
}
