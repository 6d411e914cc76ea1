/*
 * Keeps a gun's bullet type, remaining count and reload state for its owning player. ChangeBullet
 * loads the bullet data and prefab and arms a reload timer, which Update counts down until
 * isReloaded is set. Fire spawns the bullet at the muzzle and launches it with speed, wind and
 * power adjusted by the player's user info. player must be assigned before ChangeBullet or Fire.
 */
using UnityEngine;
using System.Collections;

public class GunBaseController : MonoBehaviour
{
    public PlayerManager player;
    public Transform muzzle;

    public int remainBulletCount;
    public float bulletSpeed = 40f;
    public float reloadTime = 1f;

    public BulletData bulletData;
    public GameObject bulletSource;
    public bool isReloaded;
    /// <summary>
    /// Counted down only while isReloaded is false.
    /// </summary>
    float reloadTimer;

    protected void Start()
    {
    }

    protected void Update()
    {
        if (isReloaded)
            return;

        reloadTimer -= Time.deltaTime;
        if (reloadTimer <= 0)
            isReloaded = true;
    }

    public void ChangeBullet(int bulletIndex, bool isReloadSkip)
    {
        bulletData = GameDataBase.GetInstance().GetBulletData(bulletIndex);
        bulletSource = Common.ResourceLoad("Prefabs/Bullet/" + bulletData.prefName, FileType.prefab, true) as GameObject;

        // A reload bonus of 0.2 with reloadTime 1 gives 0.8 seconds; a bonus of 1 or more finishes
        // the reload on the next Update.
        reloadTimer = reloadTime * (1 - player.userInfo.GetAddReloadSpeed());
        // True marks the gun ready at once, and the timer is then never counted.
        isReloaded = isReloadSkip;
    }

    public BulletController Fire(Vector3 windVector, Vector3 hitPosition)
    {
        // Decremented before launch so the bullet is told it is the last one when the count
        // reaches 0. Fire checks neither the count nor isReloaded; callers do.
        remainBulletCount--;

        GameObject bulletObject = Instantiate(bulletSource, muzzle.position, muzzle.rotation) as GameObject;
        BulletController bullet = bulletObject.GetComponent<BulletController>();
        bullet.bulletFollowCamera = player.bulletFollowCamera;

        // Example: speed 40 with a 0.25 bonus flies at 50 along the muzzle's forward.
        Vector3 flyForwardDir = muzzle.forward * bulletSpeed * (1 + player.userInfo.GetAddBulletSpeed());
        Vector3 windDir = windVector * (1 - player.userInfo.GetDecreaseWindPower());
        bullet.ShotBullet(flyForwardDir, player.userInfo.GetEquipRifleData().power, windDir, remainBulletCount == 0, hitPosition);

        return bullet;
    }
}
