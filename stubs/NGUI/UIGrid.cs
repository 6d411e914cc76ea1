// Stand-in for NGUI's UIGrid: the reposition flag, a plain field (children are not laid out).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
}
