/*
 * A hit board that can slide along a sine path, using the move fields the stage controller reads
 * and writes. DamagedTarget finds the nearest container on this board or its parents and either
 * hides it for a rebuild or destroys it after a delay.
 */
using UnityEngine;
using System.Collections;

public class TargetBoardBase : MonoBehaviour
{
    public float bulletHoleScale = 1f;

    public Vector3 moveRange;
    public float moveSpeed;
    public Vector3 movePivot;

    public void DamagedTarget(int addScore)
    {
        TargetBoardContatiner targetBoardContatiner = ClientUtil.FindParentsByType<TargetBoardContatiner>(transform);
        if (null == targetBoardContatiner)
            return;

        // Both rebuild kinds hide the container; only a single rebuild reactivates it after
        // damagedDestroyTime. The coroutine runs on the stage controller because a coroutine
        // cannot be started on an inactive object.
        if (targetBoardContatiner.isReBuildTarget || targetBoardContatiner.isReBuildTargetGroup)
        {
            targetBoardContatiner.gameObject.SetActive(false);
            if (targetBoardContatiner.isReBuildTarget)
                Common.InGmaeManager.stageController.StartCoroutine(ReBuildTarget(targetBoardContatiner));
        }
        else if (targetBoardContatiner.damagedDestroyTime > -1 && targetBoardContatiner.targetDestoryScore <= 0)
        {
            Destroy(targetBoardContatiner.gameObject, targetBoardContatiner.damagedDestroyTime);
        }
    }

    static IEnumerator ReBuildTarget(TargetBoardContatiner targetBoardContatiner)
    {
        yield return new WaitForSeconds(targetBoardContatiner.damagedDestroyTime);
        targetBoardContatiner.gameObject.SetActive(true);
    }
}
