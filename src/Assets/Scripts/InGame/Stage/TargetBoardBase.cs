using UnityEngine;

public class TargetBoardBase : MonoBehaviour
{
    public float bulletHoleScale = 1f;

    public void DamagedTarget(int addScore)
    {
        TargetBoardContatiner targetBoardContatiner = ClientUtil.FindParentsByType<TargetBoardContatiner>(transform);
        if (null != targetBoardContatiner && targetBoardContatiner.damagedDestroyTime > -1 && targetBoardContatiner.targetDestoryScore <= 0)
        {
            Destroy(targetBoardContatiner.gameObject, targetBoardContatiner.damagedDestroyTime);
        }
    }
}
