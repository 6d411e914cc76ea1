/*
 * Drives one shooter: a press zooms the scope, mouse-axis drags aim it, and a release fires the
 * gun object this player builds and owns. ZoomIn and ZoomOut switch the field of view and notify
 * the in-game manager, while Update turns the aim and counts down the scope time. OnShoot fires
 * and, for the main user's own info, spends rifle durability and special bullets. The Network
 * region replays a rival's scope, rotation and shot without input, and the AI path uses it after a
 * two-second wait.
 */
using UnityEngine;
using System.Collections;

public class PlayerManager : MonoBehaviour
{
    public FollowCamera bulletFollowCamera;
    public Camera playerCamera;
    public GameObject audioListener;

    public UserInfo userInfo;
    public GunBaseController equipGunController;

    public bool isPlayerControl;
    public bool isTouchDragStart;
    public bool isZoom;

    public float zoomTime = 5f;
    /// <summary>
    /// Seconds of scope left; refilled to zoomTime by the reset methods and by ZoomOut.
    /// </summary>
    public float remainZoomTime;
    public float aimSpeed = 0.1f;
    public float zoomFieldOfView = 10f;
    public float waitFieldOfView = 60f;

    public Vector3 shootLastHitRotation;

#region Initialize
    public void Initilaize()
    {
        ResetPlayerItem();
        remainZoomTime = zoomTime;
    }

    public void ResetPlayerItem()
    {
        // The bullet count carries over from a replaced gun; with no gun yet it starts at 0.
        int remainBulletCount = 0;
        if (null != equipGunController)
        {
            remainBulletCount = equipGunController.remainBulletCount;
            Destroy(equipGunController.gameObject);
        }

        RifleData rifleData = GameDataBase.GetInstance().GetRifleData(userInfo.currentRiffleIndex);
        // The gun is created at this player's pose and parented to it.
        GameObject gunObject = Instantiate(Common.ResourceLoad("Prefabs/Bullet/" + rifleData.prefName, FileType.prefab, true), transform.position, transform.rotation, transform) as GameObject;

        equipGunController = gunObject.GetComponent<GunBaseController>();
        equipGunController.player = this;
        equipGunController.remainBulletCount = remainBulletCount;
        // player is set on the line above because ChangeBullet reads player.userInfo; true makes
        // the new gun ready to fire at once.
        equipGunController.ChangeBullet(userInfo.currentBulletIndex, true);

        if (this == Common.InGmaeManager.mainPlayer)
            Common.InGmaeManager.RefreshBulletRemainCount();
    }

    public void ResetPlayer(int limitBullet)
    {
        equipGunController.remainBulletCount = limitBullet;
        remainZoomTime = zoomTime;
        SetWaitPosition();
    }

    public IEnumerator StartDirection()
    {
        SetWaitPosition();
        yield return new WaitForSeconds(1f);
    }
#endregion

#region Scope
    public void SetWaitPosition()
    {
        isZoom = false;
        isTouchDragStart = false;
        playerCamera.fieldOfView = waitFieldOfView;
        bulletFollowCamera.gameObject.SetActive(false);
    }

    public void ResetGunGuntrollerPosition()
    {
        remainZoomTime = zoomTime;
        SetWaitPosition();
    }

    void ZoomIn()
    {
        isZoom = true;
        playerCamera.fieldOfView = zoomFieldOfView;
        Common.InGmaeManager.remainScopeTimeGameZoomUI.gameObject.SetActive(true);
        Common.InGmaeManager.SendEquipWeapon();

        if (Common.InGmaeManager.tutorial_1_EquipRifle_Desc.activeSelf)
        {
            Common.InGmaeManager.tutorial_1_EquipRifle_Desc.SetActive(false);
            Common.InGmaeManager.tutorial_2_Aim_Desc.SetActive(true);
        }
    }

    void ZoomOut()
    {
        remainZoomTime = zoomTime;
        Common.InGmaeManager.remainScopeTimeGameZoomUI.gameObject.SetActive(false);
        SetWaitPosition();
        Common.InGmaeManager.SendEquipWeaponCancel();
    }
#endregion

#region Control
    /// <summary>
    /// A press zooms in only when the gun is reloaded and has bullets; a release while zoomed
    /// fires.
    /// </summary>
    public void OnContiShoot(bool state)
    {
        // In offline battle both players share this input: while the main player is out of
        // control, the press or release is passed on to the second player.
        if (!isPlayerControl && this == Common.InGmaeManager.mainPlayer && GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            Common.InGmaeManager.offlineBattlePlayer2.OnContiShoot(state);

        if (!isPlayerControl)
            return;

        if (state)
        {
            if (!isZoom && equipGunController.isReloaded && equipGunController.remainBulletCount > 0)
                ZoomIn();
        }
        else if (isZoom)
        {
            OnShoot();
        }
    }

    public void OnShoot()
    {
        // A release without a zoom, or while out of control, does nothing.
        if (!isPlayerControl || !isZoom)
            return;

        if (Common.InGmaeManager.tutorial_3_Shot_Desc.activeSelf)
            Common.InGmaeManager.tutorial_3_Shot_Desc.SetActive(false);

        shootLastHitRotation = transform.eulerAngles;
        // Clearing isZoom stops Update from aiming or counting scope time; the zoom field of view
        // stays until SetWaitPosition runs.
        isZoom = false;
        // Local shots pass a zero hit position; ForceShoot passes a real one.
        equipGunController.Fire(Common.InGmaeManager.windVector, Vector3.zero);
        // Only a player holding the main user's info spends saved durability and bullets.
        if (userInfo == Common.mainUserInfo)
            SpendShot();
    }

    // A shot wears the rifle and spends a special bullet; the default bullet comes back when they run out.
    void SpendShot()
    {
        // Durability drops only for rifles that have any and stops at 0.
        if (userInfo.GetEquipRifleData().durability > 0 && userInfo.riffleDurability[userInfo.currentRiffleIndex] > 0)
            userInfo.riffleDurability[userInfo.currentRiffleIndex]--;

        // Index 0 is the default bullet and is never counted. A count of 1 drops to 0 here, which
        // switches back to bullet 0 and flags the manager.
        if (userInfo.currentBulletIndex > 0 && --userInfo.bulletCount[userInfo.currentBulletIndex] <= 0)
        {
            userInfo.currentBulletIndex = 0;
            Common.InGmaeManager.isChangeDefaltBullet = true;
        }
        userInfo.SaveData();
        Common.InGmaeManager.RefreshBulletRemainCount();
    }

    void Update()
    {
        // AIShoot sets isPlayerControl false before its first yield, so this check starts it only
        // once.
        if (isPlayerControl && MultiAIManager.Instance.isMultiAIStart && this == Common.InGmaeManager.rivalPlayer)
            StartCoroutine(AIShoot());

        if (!isZoom)
            return;

        if (isPlayerControl)
        {
            float dragX = Input.GetAxis("Mouse X");
            float dragY = Input.GetAxis("Mouse Y");
            if (dragX != 0 || dragY != 0)
            {
                isTouchDragStart = true;
                // Degrees about local axes; a drag of 3 with aimSpeed 0.1 turns 0.3 degrees, and
                // an upward drag pitches up.
                transform.Rotate(-dragY * aimSpeed, dragX * aimSpeed, 0);
                Common.InGmaeManager.SendMoveAim(transform.eulerAngles);

                if (Common.InGmaeManager.tutorial_2_Aim_Desc.activeSelf)
                {
                    Common.InGmaeManager.tutorial_2_Aim_Desc.SetActive(false);
                    Common.InGmaeManager.tutorial_3_Shot_Desc.SetActive(true);
                }
            }
        }

        // Counted only while zoomed, so a rival zoomed through ForceEquipWeaponDirection, which
        // leaves isZoom false, uses no scope time here.
        remainZoomTime -= Time.deltaTime;
        if (remainZoomTime <= 0)
        {
            // An expired scope drops out without a shot and refills the time.
            ZoomOut();
        }
    }
#endregion

#region Network
    // The rival's scope, aim and shot, replayed from its packets or played by the AI.
    public IEnumerator ForceEquipWeaponDirection()
    {
        // Only the field of view changes; isZoom stays false, so Update does not aim or count time
        // for a replayed rival.
        playerCamera.fieldOfView = zoomFieldOfView;
        yield break;
    }

    public void ForceEquipWeaponCancelDirection()
    {
        SetWaitPosition();
    }

    public void ForcePlayerRotation(Vector3 rot)
    {
        transform.eulerAngles = rot;
    }

    public void ForceShoot(Vector3 rot, Vector3 hitPosition)
    {
        ForcePlayerRotation(rot);
        shootLastHitRotation = rot;
        // The rotation is set first so the bullet leaves along the replayed aim; unlike OnShoot,
        // nothing is spent.
        equipGunController.Fire(Common.InGmaeManager.windVector, hitPosition);
    }

    IEnumerator AIShoot()
    {
        isPlayerControl = false;
        StartCoroutine(ForceEquipWeaponDirection());
        yield return new WaitForSeconds(2f);
        // The AI fires at zero rotation, toward the hit position from MultiAIManager.
        ForceShoot(Vector3.zero, MultiAIManager.Instance.GetAiTargetPosition());
    }
#endregion
}
