using UnityEngine;

public class TargetBoardGroupContatiner : MonoBehaviour
{
    public void CheckReBuildTagerGroup()
    {
    }
}
