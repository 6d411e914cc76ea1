using UnityEngine;
using System.Collections;

public class StageControllerBase : MonoBehaviour
{
    public StageData stageData;
    public StageEndState stageEndState;

    public bool isTimeOut;
    public bool isRemainTimeStop;
    public bool isCheckNoTarget;

    public int currentScore;
    public int currentStep;

    public float remainTime;
    public float waringRemainTime = 10f;

    public void Initialize()
    {
        stageEndState = StageEndState.NotYet;
        isTimeOut = false;
        isRemainTimeStop = false;
        currentScore = 0;
        currentStep = 0;
        remainTime = stageData.limitTime;
    }

    public IEnumerator ReadyGame()
    {
        yield break;
    }

    public IEnumerator LogicUpdate()
    {
        while (stageEndState == StageEndState.NotYet)
        {
            if (stageData.limitTime > 0 && !isRemainTimeStop && !isTimeOut)
            {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0)
                {
                    remainTime = 0;
                    isTimeOut = true;
                }
            }
            yield return null;
        }
    }

    public bool CheckEndGame(bool isTimeOut)
    {
        if (stageEndState != StageEndState.NotYet)
            return true;

        bool isNoTarget = isCheckNoTarget && GetComponentsInChildren<TargetBoardContatiner>().Length == 0;
        if (!isTimeOut && !isNoTarget && Common.InGmaeManager.mainPlayer.equipGunController.remainBulletCount > 0)
            return false;

        stageEndState = currentScore >= stageData.score0 ? StageEndState.Success : StageEndState.Fail;
        return true;
    }

    public void AllStopMoveTarget(bool isStop)
    {
    }

    public void ResetTargetBoardMovePosition()
    {
    }
}
