// Stand-in for NGUI's UITextList: keeps the added lines.
using UnityEngine;
using System.Collections.Generic;

public class UITextList : MonoBehaviour
{
    public List<string> lines = new List<string>();

    public void Add(string text)
    {
        lines.Add(text);
    }

    public void Clear()
    {
        lines.Clear();
    }
}
