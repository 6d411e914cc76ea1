// Stand-in for NGUI's UITextList: a text list that InGameManager holds as its debug view.
using UnityEngine;

public class UITextList : MonoBehaviour
{
}
