/*
 * Runs one stage's state. Initialize resets the score, step and timer from the stage data, and
 * ReadyGame shows the item buttons and re-anchors moving targets. LogicUpdate is a coroutine that
 * every frame swings child target boards along sine paths and counts down the time limit until
 * stageEndState leaves NotYet, which CheckEndGame sets from the timeout, the remaining targets and
 * the main player's bullets.
 */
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

    void Awake()
    {
        // Set in Awake, so it is assigned before any Start in the scene runs.
        Common.AttachTargetObject = gameObject;
    }

    public void Initialize()
    {
        stageEndState = StageEndState.NotYet;
        isTimeOut = false;
        isRemainTimeStop = false;
        currentScore = 0;
        currentStep = 0;
        remainTime = stageData.limitTime;
    }

    /// <summary>
    /// Shared by LogicUpdate and ResetTargetBoardMovePosition; pausing keeps moveTime, so resumed
    /// targets continue from the same phase.
    /// </summary>
    bool isMoveStop;
    float moveTime;

    public IEnumerator ReadyGame()
    {
        Common.InGmaeManager.changeWeaponButton.SetActive(true);
        Common.InGmaeManager.disableWindUseItemButton.SetActive(true);
        Common.InGmaeManager.zoomUseItemButton.SetActive(true);

        isMoveStop = false;
        moveTime = 0;
        // With moveTime 0, sin is 0, so each pivot becomes the board's current position.
        ResetTargetBoardMovePosition();
        yield break;
    }

    public IEnumerator LogicUpdate()
    {
        while (stageEndState == StageEndState.NotYet)
        {
            // The loop ends only after stageEndState is changed, which happens in CheckEndGame.
            yield return null;

            if (!isMoveStop)
            {
                moveTime += Time.deltaTime;
                foreach (TargetBoardBase target in GetComponentsInChildren<TargetBoardBase>())
                {
                    if (target.moveSpeed != 0)
                        target.transform.localPosition = target.movePivot + target.moveRange * Mathf.Sin(moveTime * target.moveSpeed);
                }
            }

            // A limitTime of 0 or less means no limit; the timer stops at 0 and raises isTimeOut.
            if (stageData.limitTime > 0 && !isRemainTimeStop && !isTimeOut)
            {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0)
                {
                    remainTime = 0;
                    isTimeOut = true;
                }
            }
        }
    }

    /// <summary>
    /// Reads the passed isTimeOut, not the field of the same name.
    /// </summary>
    public bool CheckEndGame(bool isTimeOut)
    {
        if (stageEndState != StageEndState.NotYet)
            return true;

        bool isNoTarget = isCheckNoTarget && GetComponentsInChildren<TargetBoardContatiner>().Length == 0;
        // Play goes on while there is no timeout, targets remain (or aren't checked) and the main
        // player has bullets.
        if (!isTimeOut && !isNoTarget && Common.InGmaeManager.mainPlayer.equipGunController.remainBulletCount > 0)
            return false;

        // Reaching score0 exactly counts as success.
        stageEndState = currentScore >= stageData.score0 ? StageEndState.Success : StageEndState.Fail;
        return true;
    }

    public void AllStopMoveTarget(bool isStop)
    {
        isMoveStop = isStop;
    }

    public void ResetTargetBoardMovePosition()
    {
        foreach (TargetBoardBase target in GetComponentsInChildren<TargetBoardBase>())
        {
            // Inverse of LogicUpdate's formula: the pivot is chosen so the current moveTime maps
            // to the board's current position, which keeps boards from jumping.
            target.movePivot = target.transform.localPosition - target.moveRange * Mathf.Sin(moveTime * target.moveSpeed);
        }
    }
}
