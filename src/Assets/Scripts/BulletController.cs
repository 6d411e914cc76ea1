/*
 * Moves a fired bullet on each physics step, detects what it hits, applies score and damage to
 * target boards and reports the result to the in-game manager. ShotBullet arms the bullet, places
 * and aims the follow camera and switches the game state to FlyBullet, and FixedUpdate then flies
 * it. The value of lastHitPosition picks the path. At (6,0,0), FixedUpdate flies with growing wind
 * and raycasts ahead on each step; any other value sends the step to ForceFlyBulletFixedUpdate,
 * which moves straight to that point. On arrival either path clears isFlyBullet, sets
 * isReachedToTarget, restores Time.timeScale to 1 and calls ReachedBullet.
 */
using UnityEngine;
using System.Collections;
using System;

public class BulletController : MonoBehaviour
{

    /// <summary>
    /// Gates movement: while false, FixedUpdate turns off the spin tween and the fly effect and
    /// returns.
    /// </summary>
    public bool isFlyBullet;
    public GameObject flyEffectObject;
    public GameObject flyFrameObject;


    /// <summary>
    /// When true on a stage whose limitTime is 0, the first 2 units of flight are slowed and get
    /// their own sound.
    /// </summary>
    public bool lastBullet;

    /// <summary>
    /// Launch point. The distance from it picks the flight phase: under 2 units is the slow launch,
    /// beyond that is full flight, and beyond 3 the camera switches to slow follow.
    /// </summary>
    public Vector3 startPoition;
    public float windSubRate;
    public float bulletFlyTime = 2f;

    public bool isReachedToTarget;
    /// <summary>
    /// Each step moves the bullet by this vector times deltaTime times a speed factor, so the
    /// vector's length sets the speed.
    /// </summary>
    public Vector3 flyForwardDir;
    /// <summary>
    /// Added into accWindDirPower on every full-flight step, so drift grows over the flight instead
    /// of staying constant.
    /// </summary>
    public Vector3 windDir;
    /// <summary>
    /// (6,0,0) marks free flight with raycasting; any other value is a fixed destination.
    /// ShotBullet adds (6,0,0) to its argument, so passing Vector3.zero selects free flight.
    /// </summary>
    public Vector3 lastHitPosition = new Vector3(6, 0, 0);

    public GameObject bulletObject;

    /// <summary>
    /// The last collider scored, compared in the raycast loop so the same object is not scored
    /// twice within one step.
    /// </summary>
    public GameObject beforeHitObject;
    public Vector3 hittedPosition;
    public Vector3 beforePosition;
    public float currentFlyTime;

    bool isFlyPlaySound = false;

    /// <summary>
    /// Sets the speed-up during full flight as timeScale = 1 + bulletPower × 1.25.
    /// </summary>
    float bulletPower;

    public FollowCamera bulletFollowCamera;

    /// <summary>
    /// -1 means nothing scored yet; the first hit on a collider whose name parses to a non-negative
    /// number sets it to 0 before that score is added.
    /// </summary>
    int addScore = -1;
    /// <summary>
    /// Accumulated wind offset, zeroed by ShotBullet and added to the position on every full-flight
    /// step.
    /// </summary>
    Vector3 accWindDirPower = Vector3.zero;

    float currentDirTime = 0;

    /// <summary>
    /// Set when the bullet should vanish after a hit instead of staying embedded as a child of the
    /// target.
    /// </summary>
    public bool isHitBulletHide = false;

    void Awake()
    {

    }
    /// <summary>
    /// Resets flight state, places the follow camera at an offset from the bullet (a separate
    /// offset for the last bullet), aims the camera at the bullet and starts the FlyBullet state.
    /// Nothing moves until this sets isFlyBullet.
    /// </summary>
    public void ShotBullet(Vector3 flyForwardDir, float bulletPower, Vector3 windDir, bool lastBullet, Vector3 lastHitPosition)
    {

        isHitBulletHide = false;

        isFlyBullet = true;
        this.flyForwardDir = flyForwardDir;
        this.windDir = windDir;
        accWindDirPower = Vector3.zero;
        this.lastBullet = lastBullet;
        this.bulletPower = bulletPower;

        // Because of this shift, a zero argument gives the free-flight marker, and a real point is
        // moved 6 units along x.
        this.lastHitPosition = lastHitPosition + new Vector3(6, 0, 0);

        isFlyPlaySound = false;

        if (lastBullet == true)
        {
            bulletFollowCamera.transform.position = transform.position
                     + bulletFollowCamera.lastBulletStartPositon;
        }
        else
        {
            bulletFollowCamera.transform.position = transform.position
                     + bulletFollowCamera.startBulletPostion;
        }
        bulletFollowCamera.ResetCamera();
        // Start and previous position both begin at the muzzle, so phase distances and the first
        // ray length are measured from here.
        beforePosition = startPoition = transform.position;
        bulletFollowCamera.target = transform;
        bulletFollowCamera.transform.LookAt(transform);

        // The state change runs as a coroutine on this bullet, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(Common.InGmaeManager.SetGameState(InGameFlowState.FlyBullet));

    }

    /// <summary>
    /// Flies to a known lastHitPosition without wind. For the first 2 units it nudges along
    /// flyForwardDir, then it moves with MoveTowards at 20 × flyAdjustValue per second. Once the
    /// bullet's z reaches the target's z, it casts a 1-unit ray to score and ends the flight
    /// whether or not the ray hits.
    /// </summary>
    void ForceFlyBulletFixedUpdate()
    {
        if (isFlyBullet == false)
        {
            bulletObject.GetComponent<TweenRotation>().enabled = false;
            flyEffectObject.SetActive(false);
            return;
        }
        else
        {
            bulletObject.GetComponent<TweenRotation>().enabled = true;
            flyEffectObject.SetActive(true);
        }

        float rayDistance = -1f;

        float checkReachDistance = Vector3.Distance(transform.position, startPoition);

        bool isScoreHead = false;
        
        if (isReachedToTarget)
        {
            return;
        }
        else
        {
            if (checkReachDistance < 2)
            {
                // The last bullet on a stage with no time limit creeps at a factor of 0.05 here,
                // instead of flyAdjustValue.
                if (lastBullet == true && Common.nowStageData.limitTime == 0)
                {
                    transform.position += flyForwardDir * Time.deltaTime * 0.05f;
                }
                else
                {
                    
                    transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;
                }
            }
            else
            {
                if (isFlyPlaySound == false)
                {
                    isFlyPlaySound = true;
                    SoundManager.Instance.PlaySFX("std_ingame_flybullet");
                }

                // For example, bulletPower 0.8 gives timeScale 2, so the flight plays twice as
                // fast in real time.
                Time.timeScale = 1 + bulletPower * 1.25f;
                // MoveTowards never overshoots, so the bullet stops exactly at the destination and
                // the z check below is met.
                transform.position = Vector3.MoveTowards(transform.position, lastHitPosition, Time.deltaTime * 20f * Common.flyAdjustValue);
            }
        }

        bulletFollowCamera.gameObject.SetActive(true);
        if (checkReachDistance > 3f)
        {
            bulletFollowCamera.isStaticMove = false;
            bulletFollowCamera.isSlowFollow = true;
        }
        else
        {
            bulletFollowCamera.isStaticMove = true;
        }


        // The 0.01 tolerance lets floating-point error still count as arrival.
        if (transform.position.z >= lastHitPosition.z - 0.01f)
        {
            RaycastHit hit;
            // The ray starts 0.01 behind the bullet so that a collider at the arrival point still
            // falls inside the 1-unit cast.
            if (Physics.Raycast(transform.position - new Vector3(0, 0, 0.01f), transform.forward, out hit, 1f))
            {
                beforeHitObject = hit.collider.gameObject;
                hittedPosition = lastHitPosition;
                flyEffectObject.SetActive(false);
                if (hit.collider.gameObject.tag.Contains("ScoreHitPoint") == true
                    || hit.collider.gameObject.tag.Contains("ScoreHeadHitPoint") == true)
                {

                    if (hit.collider.gameObject.tag.Contains("ScoreHeadHitPoint") == true)
                    {
                        isScoreHead = true;
                    }
                    Common.InGmaeManager.mainPlayer.bulletFollowCamera.ShakeCamera(0.1f);

                    TargetBoardContatiner targetBoardContatiner = ClientUtil.FindParentsByType<TargetBoardContatiner>(hit.collider.gameObject.transform);
                    gameObject.transform.parent = hit.collider.gameObject.transform.parent;
                    // Collider names are read as integer scores, so a name that is not a number
                    // makes int.Parse throw a FormatException.
                    if (addScore == -1 && int.Parse(hit.collider.gameObject.name) >= 0)
                    {
                        addScore = 0;
                    }
                    // For example, with addScore at -1 and a collider named 10, addScore first
                    // becomes 0 and then 10.
                    addScore += int.Parse(hit.collider.gameObject.name);
                    GameObject hitObj = Instantiate(Common.ResourceLoad("Prefabs/BulletHole/default_bullethole"), hit.point,
                        Quaternion.identity, hit.collider.gameObject.transform.parent) as GameObject;

                    if (null == targetBoardContatiner || targetBoardContatiner.targetHitEffect == null)
                    {
                        Instantiate(Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick"), hit.point - new Vector3(0, 0, 0.3f)
                     , Quaternion.Euler(new Vector3(0, 180, 0)));
                    }
                    else
                    {
                        Instantiate(targetBoardContatiner.targetHitEffect, hit.point - new Vector3(0, 0, 0.3f)
                            , Quaternion.Euler(new Vector3(0, 180, 0)));
                    }

                    if (null == targetBoardContatiner || targetBoardContatiner.targetHitSoundName == null || targetBoardContatiner.targetHitSoundName.Length == 0)
                    {
                        SoundManager.Instance.PlaySFX("std_target_default");
                    }
                    else
                    {
                        SoundManager.Instance.PlaySFX(targetBoardContatiner.targetHitSoundName);
                    }

                    // Only a positive addScore wears down the board's targetDestoryScore, and only
                    // while that score is still above zero.
                    if (null != targetBoardContatiner && targetBoardContatiner.targetDestoryScore > 0 && addScore > 0)
                    {
                        targetBoardContatiner.targetDestoryScore -= addScore;
                    }

                    hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().DamagedTarget(addScore);

                    // The hole is scaled by the board's bulletHoleScale; then x and y are doubled
                    // and z is set to 2.
                    hitObj.transform.localScale *= hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().bulletHoleScale;
                    var holeScale = hitObj.transform.localScale;
                    hitObj.transform.localScale = new Vector3(holeScale.x, holeScale.y, 1) * 2f;

                    transform.position = hitObj.transform.position;
                    // The bullet moves onto the hole and is hidden rather than destroyed, so the
                    // camera can still zoom on its transform.
                    gameObject.SetActive(false);

                    if (null != targetBoardContatiner)
                    {
                        bulletFollowCamera.isZoomView = true;
                        bulletFollowCamera.zoomTarget = transform;
                    }
                }
                else
                {
                    // A non-scoring collider counts as a miss: the model is hidden and the bullet
                    // is destroyed after 1.8 seconds.
                    bulletObject.SetActive(false);
                    Destroy(gameObject, 1.8f);

                    beforeHitObject = null;
                    bulletFollowCamera.isZoomView = false;
                    bulletFollowCamera.isSlowFollow = false;
                }
            }
            isReachedToTarget = true;
            isFlyBullet = false;
            bulletObject.SetActive(false);
            Time.timeScale = 1f;


            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().velocity = Vector3.zero;


            // This path always reports 0 as the bonus score.
            Common.InGmaeManager.ReachedBullet(addScore, gameObject, 0, isScoreHead);

            // When nothing scored, the bullet is destroyed at once, even if a delayed Destroy was
            // already set by a miss.
            if (addScore < 0)
            {
                Destroy(gameObject);
            }


        }

        currentFlyTime += Time.deltaTime;

    }

    /// <summary>
    /// Free-flight physics step. It moves the bullet through a slow launch phase and then a
    /// full-flight phase with wind. It then raycasts ahead to find a hit, score it and end the
    /// flight.
    /// </summary>
    void FixedUpdate()
    {
        if (isFlyBullet == false)
        {
            bulletObject.GetComponent<TweenRotation>().enabled = false;
            flyEffectObject.SetActive(false);
            return;
        }
        else
        {
            bulletObject.GetComponent<TweenRotation>().enabled = true;
            flyEffectObject.SetActive(true);
        }

        // Without a follow camera, the bullet does not move.
        if(bulletFollowCamera == null)
        {
            return;
        }

        // Any destination other than the free-flight marker hands this step to the forced path.
        if(lastHitPosition != new Vector3(6,0,0))
        {
            ForceFlyBulletFixedUpdate();

            return;
        }
        float rayDistance = -1f;

        float checkReachDistance = Vector3.Distance(transform.position, startPoition);

        if (isReachedToTarget)
        {
            return;
        }
        else
        {
            // Launch phase within 2 units of the muzzle: forward motion only, with no wind, and
            // rayDistance keeps its -1.
            if (checkReachDistance < 2)
            {
                // For the last bullet on an untimed stage, time slows to 0.7 and speed to a factor
                // of 0.2, the last-bullet sound plays once and the fly frame is hidden.
                if (lastBullet == true && Common.nowStageData.limitTime == 0)
                {
                    if (isFlyPlaySound == false)
                    {
                        isFlyPlaySound = true;
                        SoundManager.Instance.PlaySFX("std_ingame_Lastflybullet");
                    }
                    Time.timeScale = 0.7f;
                    transform.position += flyForwardDir * Time.deltaTime * 0.2f;
                    flyFrameObject.SetActive(false);
                }
                else
                {
                    Time.timeScale = 1;
                    transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;
                }
                // Eases the player camera's field of view up to 50, using distance / 5 as the lerp
                // factor; at 1 unit it closes 20% of the remaining gap each step.
                if (Common.InGmaeManager.mainPlayer.playerCamera.fieldOfView < 50)
                {
                    Common.InGmaeManager.mainPlayer.playerCamera.fieldOfView = Mathf.Lerp(Common.InGmaeManager.mainPlayer.playerCamera.fieldOfView, 50f, checkReachDistance / 5f);
                }
                else
                {
                    Common.InGmaeManager.mainPlayer.playerCamera.fieldOfView = 50;
                }
                
            }
            else
            {
                bulletFollowCamera.gameObject.SetActive(true);
                Common.InGmaeManager.mainPlayer.playerCamera.fieldOfView = 50f;
                if (isFlyPlaySound == false)
                {
                    isFlyPlaySound = true;
                    SoundManager.Instance.PlaySFX("std_ingame_flybullet");
                }
                flyFrameObject.SetActive(true);

                // For example, bulletPower 0.4 gives timeScale 1.5.
                Time.timeScale = 1 + bulletPower * 1.25f;
                beforePosition = transform.position;
                transform.position += flyForwardDir * Time.deltaTime * Common.flyAdjustValue;
                // The wind offset grows by windDir × deltaTime × windPowerAdjustValue on each step
                // and is then added in full, so drift accelerates and bends the path into a curve.
                accWindDirPower += windDir * Time.deltaTime * (Common.windPowerAdjustValue);
                transform.position += accWindDirPower;
                // Faces the bullet along its actual travel, so the transform.forward used by the
                // raycast follows the curve.
                transform.rotation = Quaternion.LookRotation((transform.position - beforePosition).normalized);
                // The ray length equals this step's travel, so the cast from the new position
                // covers about one step ahead.
                rayDistance = Vector3.Distance(beforePosition, transform.position);
            }
        }

        // Past 3 units the camera switches to slow follow; closer in, it stays in static-move
        // mode.
        if (checkReachDistance > 3)
        {
            bulletFollowCamera.isStaticMove = false;
            bulletFollowCamera.isSlowFollow = true;
        }
        else
        {
            bulletFollowCamera.isStaticMove = true;
        }

        Debug.DrawRay(transform.position, transform.forward, Color.green);


        RaycastHit hit;
        Vector3 nextRayPos = Vector3.zero;
        TargetBoardContatiner targetBoardContatiner = null;
        int rayHitObjScore = 0;
        bool isScoreHead = false;
        bool isHitFinished = false;
        // Cleared on every step, so the loop below skips repeats only within this step.
        beforeHitObject = null;
        // Usually ends after one hit. It repeats only to pass through weak targets, moving the ray
        // origin to the hit object and casting again.
        while (true)
        {
            if (Physics.Raycast(transform.position + nextRayPos, transform.forward, out hit, rayDistance))
            {
                if (isReachedToTarget)
                {
                    break;
                }
                // The shifted origin must still lie within this step's travel and the collider
                // must differ from the last one; otherwise the loop stops.
                if (Vector3.Distance(transform.position, transform.position + nextRayPos) <= rayDistance && beforeHitObject != hit.collider.gameObject)
                {
                    
                    beforeHitObject = hit.collider.gameObject;
                    flyEffectObject.SetActive(false);

                    bool isWeakTartget = false;
                    bool isReBuildTarget = false;
                    bool isReBuildTargetGroup = false;
                    float damagedDestoryTime = 0;
                    int targetDestoryScore = 0;
                    isScoreHead = false;

                    // When a rival player exists, the actual hit point is stored in
                    // lastHitPosition.
                    if(null != NetworkManager.Instance.rivalPlayer)
                    {
                        lastHitPosition = hit.point;
                    }

                    if (hit.collider.gameObject.tag.Contains("ScoreHitPoint") == true
                        || hit.collider.gameObject.tag.Contains("ScoreHeadHitPoint") == true)
                    {

                        if (hit.collider.gameObject.tag.Contains("ScoreHeadHitPoint") == true)
                        {
                            isScoreHead = true;
                        }

                        if(Prefs.GetBoolean(PrefsKeys.Vibrate, false))
                        {
                            Vibration.Vibrate(50);
                        }

                        Common.InGmaeManager.mainPlayer.bulletFollowCamera.ShakeCamera(0.1f);

                        var targetContainer = ClientUtil.FindParentsByType<TargetBoardContatiner>(hit.collider.gameObject.transform);

                        // Hitting the same weak container again in one step stops the loop without
                        // finishing the hit, so the bullet keeps flying.
                        if (null != targetContainer && targetContainer.isWeakTarget && targetContainer == targetBoardContatiner)
                        {
                            break;
                        }

                        targetBoardContatiner = targetContainer;

                        if (null != targetContainer)
                        {
                            isWeakTartget = targetContainer.isWeakTarget;
                            isReBuildTarget = targetContainer.isReBuildTarget;
                            isReBuildTargetGroup = targetContainer.isReBuildTargetGroup;
                            damagedDestoryTime = targetContainer.damagedDestroyTime;
                            targetDestoryScore = targetContainer.targetDestoryScore;
                        }

                        if (addScore == -1 && int.Parse(hit.collider.gameObject.name) >= 0)
                        {
                            addScore = 0;
                        }

                        int hitObjScore = int.Parse(hit.collider.gameObject.name);
                        // Colliders on the BonusGold or BonusCash layers don't add to addScore;
                        // their value goes to rayHitObjScore and is reported separately to
                        // ReachedBullet.
                        if (LayerMask.NameToLayer("BonusGold") != hit.collider.gameObject.layer && LayerMask.NameToLayer("BonusCash") != hit.collider.gameObject.layer)
                        {
                            addScore += hitObjScore;
                        }
                        else
                        {
                            rayHitObjScore = hitObjScore;
                        }

                        // The bullet hides instead of staying embedded when a bonus has a negative
                        // value, when a board with a destroy timer has run out of destroy score,
                        // or when the target rebuilds. The destroy score checked here is the copy
                        // taken before this hit subtracts from it.
                        if (rayHitObjScore < 0
                            || (damagedDestoryTime > -1 && targetDestoryScore <= 0)
                            || (isReBuildTarget == true || isReBuildTargetGroup == true)
                            )
                        {

                            isHitBulletHide = true;
                        }
                        else
                        {
                            isHitBulletHide = false;
                        }

                        // Only a hit that is neither weak nor hidden parents the bullet to the
                        // target, so it moves with that target.
                        if (isWeakTartget == false && isHitBulletHide == false)
                        {
                            gameObject.transform.parent = hit.collider.gameObject.transform.parent;
                        }

                        GameObject hitObj = null;
                        // Rebuilding targets get no bullet hole, so the scaling and repositioning
                        // below are skipped for them.
                        if (isReBuildTarget == false && isReBuildTargetGroup == false)
                        {
                            hitObj = Instantiate(Common.ResourceLoad("Prefabs/BulletHole/default_bullethole"), hit.point,
                        Quaternion.identity, hit.collider.gameObject.transform.parent) as GameObject;
                        }

                        hittedPosition = hit.point;
                        if (null == targetBoardContatiner || targetBoardContatiner.targetHitEffect == null)
                        {
                            Instantiate(Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick"), hit.point - new Vector3(0, 0, 0.3f)
                         , Quaternion.Euler(new Vector3(0, 180, 0)));
                        }
                        else
                        {
                            Instantiate(targetBoardContatiner.targetHitEffect, hit.point - new Vector3(0, 0, 0.3f)
                                , Quaternion.Euler(new Vector3(0, 180, 0)));
                        }

                        if (null == targetBoardContatiner || targetBoardContatiner.targetHitSoundName == null || targetBoardContatiner.targetHitSoundName.Length == 0)
                        {
                            SoundManager.Instance.PlaySFX("std_target_default");
                        }
                        else
                        {
                            SoundManager.Instance.PlaySFX(targetBoardContatiner.targetHitSoundName);
                        }

                        if (null != targetBoardContatiner && targetBoardContatiner.targetDestoryScore > 0 && addScore > 0)
                        {
                            targetBoardContatiner.targetDestoryScore -= addScore;
                        }

                        hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().DamagedTarget(addScore);

                        if (hitObj != null)
                        {
                            hitObj.transform.localScale *= hit.collider.gameObject.transform.GetComponentInParent<TargetBoardBase>().bulletHoleScale;
                            var holeScale = hitObj.transform.localScale;
                            hitObj.transform.localScale = new Vector3(holeScale.x, holeScale.y, 1) * 2f;

                        }

                        if (hitObj != null)
                        {
                            transform.position = hitObj.transform.position;
                        }

                        TargetBoardGroupContatiner targetBoardGroupContatiner = null;
                        if (isReBuildTargetGroup == true)
                        {
                            // isReBuildTargetGroup can only be true when a container was found, so
                            // targetBoardContatiner is set when this runs.
                            targetBoardGroupContatiner = ClientUtil.FindParentsByType<TargetBoardGroupContatiner>(targetBoardContatiner.transform);
                        }

                        if (null != targetBoardContatiner)
                        {
                            if (isWeakTartget)
                            {
                                // Weak targets let the bullet pass through: the next ray starts at
                                // the hit object's position, and the loop goes on without ending
                                // the flight.
                                nextRayPos = (hit.transform.position - transform.position);
                                continue;
                            }
                            else
                            {
                                bulletFollowCamera.isZoomView = true;
                                bulletFollowCamera.zoomTarget = transform;

                                if (isHitBulletHide == true)
                                {
                                    // Any destroy time above -1, including 0, hides the bullet
                                    // after that many seconds; otherwise it hides at once.
                                    if (damagedDestoryTime > -1)
                                    {
                                        StartCoroutine(BulletDelayOff(damagedDestoryTime));
                                    }
                                    else
                                    {
                                        gameObject.SetActive(false);
                                    }
                                }

                                if (targetBoardGroupContatiner != null)
                                {

                                    if (isReBuildTargetGroup == true)
                                    {
                                        targetBoardGroupContatiner.CheckReBuildTagerGroup();
                                    }
                                }
                            }
                            
                        }
                        
                    }
                    else
                    {
                        // A collider without a score tag counts as a miss: camera zoom stops and
                        // the bullet is destroyed after 1.8 seconds.
                        bulletFollowCamera.isZoomView = false;
                        bulletFollowCamera.isSlowFollow = false;
                        
                        beforeHitObject = null;
                        bulletObject.SetActive(false);
                        Destroy(gameObject, 1.8f);
                    }

                    isHitFinished = true;
                    break;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        // Ends the flight: time scale returns to 1 and the rigidbody is frozen. The manager
        // receives the total score, this bullet, the bonus value and whether the hit was on a
        // head.
        if (isHitFinished)
        {
            isReachedToTarget = true;
            isFlyBullet = false;
            bulletObject.SetActive(false);
            Time.timeScale = 1f;

            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().velocity = Vector3.zero;

            Common.InGmaeManager.ReachedBullet(addScore, gameObject, rayHitObjScore, isScoreHead);
        }

        currentDirTime += Time.deltaTime;

    }

    /// <summary>
    /// Hides the bullet after delayTime seconds of scaled time; because it runs as a coroutine on
    /// this object, it does not finish if the bullet is disabled or destroyed first.
    /// </summary>
    IEnumerator BulletDelayOff(float delayTime = 0f)
    {
        yield return new WaitForSeconds(delayTime);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
    }

}
