using UnityEngine;

public class TargetBoardGroupContatiner : MonoBehaviour
{
    // The group is rebuilt once every target of it is broken.
    public void CheckReBuildTagerGroup()
    {
        TargetBoardContatiner[] targets = GetComponentsInChildren<TargetBoardContatiner>(true);
        foreach (TargetBoardContatiner target in targets)
        {
            if (target.gameObject.activeSelf)
                return;
        }

        foreach (TargetBoardContatiner target in targets)
        {
            target.gameObject.SetActive(true);
        }
    }
}
