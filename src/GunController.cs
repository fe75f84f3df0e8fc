/*
 * Runs a weapon that lies in the world until a body touches it, then fires while its holder aims.
 * Pickup goes through CollisionControl offline, or through the CollisionControlNetwork RPC online;
 * both set gp, load upgrades and turn off the collider. FixedUpdate counts fire-rate time and
 * trigger wind-up, then calls Fire. Fire either spawns shell, flash and bullets at once, or starts
 * a burst coroutine whose cooldown holds canShoot false. An unclaimed gun fades through DisableGun
 * after a set time, and SetAfterPunchState drops a held gun back into the free state with a pickup
 * cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using Photon.Pun;
using Ragdoll.Upgrades;
using ArtificialIntelligence.Events;
using System;

public class GunController : MonoBehaviour
{
    // primary
    public GunObject asset;
    /// <summary>
    /// Spawn position for bullets and for pooled, non-child flashes.
    /// </summary>
    public Transform shootPoint;
    /// <summary>
    /// Shell only spawns a casing when both this and asset.shellPrefab are set.
    /// </summary>
    public Transform shellPosition;
    /// <summary>
    /// Effect played while the gun waits to be picked up; when it is null, DisableGun deactivates
    /// the gun itself at the end of the fade.
    /// </summary>
    public ParticleSystem notTakenEffect;
    /// <summary>
    /// When true, ResetState starts DisableGun, so a gun nobody takes times out.
    /// </summary>
    public bool disableAfterSpawn = true;
    /// <summary>
    /// True replays the flash system on the gun; false spawns a pooled copy of the flash object at
    /// shootPoint.
    /// </summary>
    public bool isFlashChild = true;
    /// <summary>
    /// Selects which start-rotation formula Flash uses.
    /// </summary>
    public enum rotType { type1, type2, type3 }
    // secondary
    internal GunPosition gp = null;
    /// <summary>
    /// Seconds since the last shot, counted in fixed steps; reset to asset.fireRate so the base
    /// wait is already served after a reset.
    /// </summary>
    private float time = 0;
    public ParticleSystem flash;
    public bool rotateFlash = false;
    public rotType rotationType;
    private Collider2D col = null;
    internal Rigidbody2D rb = null;
    [HideInInspector] public PhotonView pView = null;
    public ParticleSystem flashParticleToRotate;
    private ParticleSystem.MainModule flashMain;
    /// <summary>
    /// Flash start rotation in degrees, read once in Awake; Flash adds the holder's angle to it.
    /// </summary>
    private float flashStartRot = 0;
    private AudioClip shootAudio;
    /// <summary>
    /// Cleared in OnEnable and filled by SetUpgrades on pickup; the firing code reads Rate,
    /// ExtraBurst, Damage, Spread and other values from it.
    /// </summary>
    private WeaponUpgradeData upgrades = null;
    private CinemachineImpulseSource impulse = null;
    /// <summary>
    /// Seconds the trigger has been held; it must exceed asset.shootDelayTime before a shot, and it
    /// drives the wind-up sound.
    /// </summary>
    private float shootDelay = 0;
    private SpriteRenderer rend = null;
    private SpriteRenderer[] renderers = null;
    /// <summary>
    /// Handle of the running DisableGun coroutine, kept so StopDisableGun can cancel it.
    /// </summary>
    private Coroutine disableGun = null;
    private DisableGunEffect disableGunEffect = null;
    /// <summary>
    /// Pickup gate; cleared on pickup, on fade-out and during NewTakeCooldown.
    /// </summary>
    private bool canBeTaken = true;
    /// <summary>
    /// Both events start with an empty delegate, so they can be invoked without a null check.
    /// </summary>
    public event Action GunTaken = delegate { };
    public event Action AfterPunchDrop = delegate { };
    /// <summary>
    /// False during a burst and its cooldown, which blocks FixedUpdate from firing.
    /// </summary>
    internal bool canShoot = true;
    private AimController aim = null;
    private AudioSource source;

    private void Awake()
    {
        // Audio starts silent; AudioControl fades it in while the trigger is held.
        source = GetComponent<AudioSource>();
        if (source != null)
            source.volume = 0;
        rend = GetComponent<SpriteRenderer>();
        renderers = GetComponentsInChildren<SpriteRenderer>();
        col = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        pView = GetComponent<PhotonView>();
        impulse = GetComponent<CinemachineImpulseSource>();
        if (notTakenEffect != null)
        {
            // The helper is added at runtime and pointed back at this gun.
            disableGunEffect = notTakenEffect.gameObject.AddComponent<DisableGunEffect>();
            disableGunEffect.gun = gameObject;
        }
        // AimController is added in code; SetAim only toggles it.
        aim = gameObject.AddComponent<AimController>();
        aim.gun = this;
        // flashParticleToRotate takes priority over flash; flashMain writes through to whichever
        // system was chosen, so Flash's later startRotation assignments change that system.
        if (flashParticleToRotate != null)
        {
            flashMain = flashParticleToRotate.main;
            // startRotation is stored in radians, so 1.5708 becomes 90 degrees here.
            flashStartRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }
        else if (flash != null)
        {
            flashMain = flash.main;
            flashStartRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }

        // shootAudio stays null when the weapon type has no audio entry.
        if (AudioManager.instance.audioFiles.GetAudioByEnum(asset.weaponType) != null)
            shootAudio = AudioManager.instance.audioFiles.GetAudioByEnum(asset.weaponType).shootAudio;
    }

    private void OnEnable()
    {
        // Forces a fresh upgrade lookup at the next pickup.
        upgrades = null;
        ResetState();
        col.enabled = true;
        canBeTaken = true;
    }

    private void OnDisable()
    {
        // Cancels any fade and restores renderer colours, so a reused gun does not come back half
        // transparent.
        StopDisableGun();
        SetAim(false);
    }

    /// <summary>
    /// Puts the gun back into its free-lying state; called on enable and after a drop.
    /// </summary>
    private void ResetState()
    {
        canShoot = true;
        rb.isKinematic = false;
        if (disableGunEffect != null)
            disableGunEffect.onCallback = false;
        rend.enabled = true;
        gp = null;
        SetAim(false);
        // Replays the not-taken effect at normal speed, undoing the 1.5 speed set by
        // DisableNotTakenEffect.
        if (notTakenEffect != null)
        {
            var notTakenMain = notTakenEffect.main;
            notTakenMain.simulationSpeed = 1f;
            notTakenMain.stopAction = ParticleSystemStopAction.Callback;
            notTakenEffect.Play();
        }

        // The old fade is stopped before a new one starts, so only one DisableGun runs at a time.
        StopDisableGun();
        if (disableAfterSpawn)
            disableGun = StartCoroutine(DisableGun());
        transform.localScale = Vector3.one;
        // Detaches the gun from the holder's hierarchy and restores normal falling.
        transform.parent = null;
        rb.gravityScale = 3;
        if (source != null)
        {
            source.volume = 0;
            source.Stop();
        }
        enabled = true;
        time = asset.fireRate;

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A hidden gun ignores triggers.
        if (rend != null && !rend.enabled)
            return;

        // A mask OR'd with the layer bit stays equal only if the bit was already set: mask 0b0100
        // with layer 2 gives 0b0100, which is true; with layer 3 it gives 0b1100, which is false.
        bool hitWalkable = GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer));
        bool hitSameLayer = gameObject.layer == other.gameObject.layer;
        if (hitWalkable || hitSameLayer)
            EventManager.OnSpawnGun(this);

        // Pickup needs a body-layer contact, no current holder and canBeTaken.
        if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)) && gp == null && canBeTaken)
        {
            EventManager.OnRaisedGun(this);
            SetAim(true);
            DisableNotTakenEffect();

            // Online, only the client that owns the touching player's view sends the RPC, so each
            // touch produces one pickup request; the view is looked up on the collider or on its
            // Player-tagged parent.
            if (PhotonNetwork.IsConnected)
            {
                PhotonView localView = null;
                if (other.CompareTag("Player"))
                    localView = other.GetComponent<PhotonView>();
                else if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
                    localView = other.transform.parent.GetComponent<PhotonView>();
                if (localView != null && localView.Owner == PhotonNetwork.LocalPlayer)
                    pView.RPC("CollisionControlNetwork", RpcTarget.All, localView.ViewID);
            }
            else
                CollisionControl(other);
        }
    }

    /// <summary>
    /// Runs on every client with the holder's ViewID; each client sets gp locally, but only the
    /// owner sends the GetGun RPC.
    /// </summary>
    [PunRPC]
    private void CollisionControlNetwork(int id)
    {
        PhotonView playerView = PhotonView.Find(id);

        gp = playerView.GetComponent<GunPosition>();
        if (IsHarleyHammer(gp))
            return;
        if (gp != null && gp.enabled)
        {
            GunTaken();
            StopDisableGun();
            canBeTaken = false;
            col.enabled = false;
            // Upgrades are chosen from the holder's ActorNumber.
            SetUpgrades(playerView.Owner.ActorNumber);
            if (playerView.IsMine)
                playerView.RPC("GetGun", RpcTarget.All, pView.ViewID);
        }
        else
            gp = null;
    }

    /// <summary>
    /// Offline pickup; a collider that is neither Player-tagged nor under a Player-tagged parent
    /// leaves gp unchanged, which is null here because pickup requires gp == null.
    /// </summary>
    private void CollisionControl(Collider2D other)
    {
        if (other.CompareTag("Player") || (other.transform.parent != null && other.transform.parent.CompareTag("Player")))
        {
            gp = other.GetComponentInParent<GunPosition>();
        }
        if (IsHarleyHammer(gp))
            return;
        if (gp != null && gp.enabled)
        {
            GunTaken();
            StopDisableGun();
            canBeTaken = false;
            col.enabled = false;
            // Non-player holders pass 1 and players pass 0 to GlobalController.IsLocal.
            if (gp.type != CharacterType.Player)
                SetUpgrades(1);
            else
                SetUpgrades(0);
            // Hands this gun's rigidbody to the holder.
            gp.GetGun(rb);

            // The event gets bot.current or player.current, depending on the holder type.
            if (gp.type == CharacterType.Bot)
                EventManager.OnTargetGetGun(this, gp.bot.current);
            else
                EventManager.OnTargetGetGun(this, gp.player.current);
        }
        else
            gp = null;
    }

    /// <summary>
    /// Returns true and clears gp when the holder is SpecialType.HarleyQueen with an active
    /// harleyHammer, so that holder cannot take the gun.
    /// </summary>
    private bool IsHarleyHammer(GunPosition gunpos)
    {
        if (gunpos != null && gunpos.specialType == SpecialType.HarleyQueen && gunpos.harleyHammer != null && gunpos.harleyHammer.gameObject.activeInHierarchy)
        {
            gp = null;
            return true;
        }
        return false;
    }

    private void SetUpgrades(int id)
    {
        upgrades = UpgradesData.Instance.GetUpgradeData(asset.weaponType, GlobalController.instance.IsLocal(id));
    }

    private void FixedUpdate()
    {
        if (gp != null)
        {
            // The aim line follows renderer visibility.
            SetAim(rend.enabled);
            if (!rend.enabled)
                return;

            // Online, only the owner of the holder's view reads input and sends Fire.
            if (PhotonNetwork.IsConnected && !gp.photonView.IsMine)
                return;

            time += Time.fixedDeltaTime;

            // A player holder fires when alive and time has reached fireRate plus upgrades.Rate;
            // fireRate 0.3 and Rate -0.05 allow a shot after 0.25 s.
            if (gp.type != CharacterType.Bot && gp.player.alive && time >= asset.fireRate + upgrades.Rate)
            {
                // && binds tighter than ||: non-joyAndButs controls fire on any non-zero joystick,
                // while joyAndButs needs the fire button and a current target of type Player.
                if ((InputType)PlayerGlobalSettings.Instance.ControlsType != InputType.joyAndButs && gp.joystick != Vector2.zero || (InputType)PlayerGlobalSettings.Instance.ControlsType == InputType.joyAndButs && gp.inputManager.FirePressed() && gp.player.current.type == Ragdoll.Targets.TargetType.Player)
                {
                    if (canShoot)
                    {
                        // Makes sure the holder is holding this gun and not another one.
                        if (gp.gunRB == rb && gp.enabled)
                        {
                            shootDelay += Time.fixedDeltaTime;

                            AudioControl(true);
                            // Wind-up: audio fades in while shootDelay grows, and the shot happens
                            // only once shootDelay passes shootDelayTime.
                            if (shootDelay <= asset.shootDelayTime)
                                return;
                            // A seed from 0 to 999 is sent with the call, and Bullet seeds Unity's
                            // random generator with it before drawing spread.
                            int seed = UnityEngine.Random.Range(0, 1000);
                            if (PhotonNetwork.IsConnected)
                                pView.RPC("Fire", RpcTarget.All, gp.joystick, seed);
                            else
                                Fire(gp.joystick, seed);
                            // Restarts the fire-rate wait; shootDelay is not reset, so holding the
                            // trigger keeps the wind-up done.
                            time = 0;
                        }
                    }
                }
            }
            // Bots fire locally, without an RPC.
            if (gp.type == CharacterType.Bot && time >= asset.fireRate + upgrades?.Rate)
            {
                if (gp.joystick != Vector2.zero)
                {
                    if (canShoot)
                    {
                        if (gp.gunRB != null)
                        {
                            if (gp.gunRB == rb && gp.enabled)
                            {
                                shootDelay += Time.fixedDeltaTime;

                                AudioControl(true);
                                if (shootDelay <= asset.shootDelayTime)
                                    return;
                                int seed = UnityEngine.Random.Range(0, 1000);
                                Fire(gp.joystick, seed);
                                time = 0;
                            }
                        }
                    }
                }
            }
            // Releasing the stick resets the wind-up and fades the sound out.
            if (gp.joystick == Vector2.zero)
            {
                AudioControl(false);
                shootDelay = 0;
            }
        }
    }

    private void Update()
    {
        // A gun that falls below y = -30 is deactivated and reported with OnRaisedGun.
        if (transform.position.y < -30)
        {
            gameObject.SetActive(false);
            EventManager.OnRaisedGun(this);
        }
    }

    private void AudioControl(bool enable)
    {
        if (source == null)
            return;
        // With sound turned off in settings the source is muted and nothing else runs.
        if (!PlayerGlobalSettings.Instance.Sound)
        {
            if (source.volume != 0)
                source.volume = 0;
            return;
        }
        if (enable)
        {
            // The loop only covers the wind-up: once shootDelay passes shootDelayTime by more than
            // 0.03 s, it stops.
            if (shootDelay > asset.shootDelayTime + 0.03f)
            {
                if (source.isPlaying)
                    source.Stop();
                return;
            }
            source.pitch = 1;
            if (!source.isPlaying)
                source.Play();
            // Volume reaches 1 over shootDelayTime seconds; at 0.5 s that adds 2 per second, or
            // 0.04 per 0.02 s step.
            source.volume += 1 / asset.shootDelayTime * Time.fixedDeltaTime;
        }
        else
        {
            // Fading out runs at pitch 0.7 and loses 1 volume per second, stopping the source at
            // zero.
            if (source.volume > 0 && !source.isPlaying)
                source.Play();
            source.pitch = 0.7f;
            source.volume -= Time.fixedDeltaTime;
            if (source.volume <= 0 && source.isPlaying)
                source.Stop();
        }

    }

    [PunRPC]
    private void Fire(Vector2 joystick, int seed)
    {
        // noCooldown spawns shell, flash and bullets in this call, hasCooldown hands off to the
        // burst coroutine, and any other type does nothing.
        if (asset.shootType == GunObject.type.noCooldown)
        {
            Shell();
            Flash();
            Bullet(joystick, seed);
        }
        else if (asset.shootType == GunObject.type.hasCooldown)
        {
            StartCoroutine(BurstFireCooldown());
        }
        else return;
    }

    private void Flash()
    {
        // Flash needs a holder with a gun rigidbody, because the rotation is read from it.
        if (gp == null)
            return;
        if (gp.gunRB == null)
            return;

        if (flash != null)
        {
            if (isFlashChild)
            {
                if (rotateFlash)
                {
                    if (rotationType == rotType.type2)
                    {
                        // localScale.x of -1 means the gun is mirrored; with type2, a start of 0
                        // and z of 30 this gives 210 degrees when mirrored and 30 when not.
                        if (gp.gunRB.transform.localScale.x == -1)
                            flashMain.startRotation = (180 - flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        else
                            flashMain.startRotation = (flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                    }
                    else if (rotationType == rotType.type1)
                    {
                        // type1 ignores flashStartRot and negates the gun angle.
                        if (gp.gunRB.transform.localScale.x == -1)
                            flashMain.startRotation = (180 - gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        else
                            flashMain.startRotation = -gp.gunRB.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                    }
                    else if (rotationType == rotType.type3)
                    {
                        // type3 mirrors like type2 but is unmirrored like type1.
                        if (gp.gunRB.transform.localScale.x == -1)
                            flashMain.startRotation = (180 - flashStartRot + gp.gunRB.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                        else
                            flashMain.startRotation = -gp.gunRB.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                    }
                }
                // Stopping and clearing first lets each shot restart the flash from the beginning.
                if (flash.isPlaying)
                {
                    flash.Stop();
                    flash.Clear();
                }
                flash.Play();
            }
            else
            {
                // The pooled flash is placed at shootPoint and, when rotateFlash is set, aligned
                // with the gun's right axis.
                var flashObj = ObjectPooler.instance.GetPooledObject(flash.gameObject, Vector3.zero, default(Quaternion));
                if (rotateFlash)
                    flashObj.transform.right = gp.gunRB.transform.right;
                flashObj.transform.position = shootPoint.position;
                flashObj.SetActive(true);
            }
        }
    }

    [PunRPC]
    private void Bullet(Vector2 joystick, int seed)
    {
        AudioManager.instance.PlayOneShotShootMixer(shootAudio);

        if (impulse != null)
        {
            // Shake and vibration happen only for the local holder: online the view owner, offline
            // a holder with a player reference.
            if ((PhotonNetwork.IsConnected && gp.photonView.IsMine) || (!PhotonNetwork.IsConnected && gp.player != null))
            {
                impulse.GenerateImpulse();
                if (PlayerGlobalSettings.Instance.Vibro)
                    AndroidVibration.Vibrate(30);
            }
        }
        UnityEngine.Random.InitState(seed);
        // Bullet count is burstAmount + ceil(ExtraBurst), so 3 + ceil(0.4) gives 4.
        for (int i = 0; i < asset.burstAmount + Mathf.CeilToInt(upgrades.ExtraBurst); i++)
        {
            Quaternion angle = Quaternion.FromToRotation(Vector3.right, joystick.normalized);
            (var bullet, bool sendView) = ObjectPooler.instance.GetPooledBullet(asset.bullet, shootPoint.position, angle);

            // An empty pool ends the volley early.
            if (bullet == null)
                return;
            // When the pool says so, the bullet's props are set on all clients by ViewID;
            // otherwise they are set locally.
            if (sendView)
                pView.RPC("SetBulletPropsNet", RpcTarget.All, bullet.GetComponent<PhotonView>().ViewID, joystick);
            else
                SetBulletProps(bullet, joystick);

        }
    }

    [PunRPC]
    private void SetBulletPropsNet(int id, Vector2 joystick)
    {
        var bullet = PhotonView.Find(id).GetComponent<CollisionEffectsController>();
        SetBulletProps(bullet, joystick);
    }

    private void SetBulletProps(CollisionEffectsController bullet, Vector2 joystick)
    {
        Quaternion angle = Quaternion.FromToRotation(Vector3.right, joystick.normalized);
        bullet.transform.position = shootPoint.position;
        bullet.transform.rotation = angle;
        bullet.gameObject.SetActive(true);
        // Copies the shooter, target and upgrade modifiers onto the bullet before it flies.
        bullet.shootedUnit = gp.user;
        bullet.extraDamage = upgrades.Damage;
        bullet.targetTransform = gp.otherTarget;
        bullet.lifeTimeMod = upgrades.BulletLifeTime;
        bullet.crabSpeedMod = upgrades.CrabSpeed;
        SetBulletLayer(bullet);
        SetIgnoreCollision(bullet.col);
        // Spread widens by half of upgrades.Spread on each side: halfSpreadAngle 5 and Spread 4
        // give -7 to 7 degrees.
        float randomAngle = UnityEngine.Random.Range(-asset.halfSpreadAngle - upgrades.Spread / 2, asset.halfSpreadAngle + upgrades.Spread / 2);
        bullet.transform.Rotate(0f, 0f, randomAngle);
        // Projectiles get a velocity along their rotated right axis, with upgrades.Distance added
        // to the speed; line weapons draw a line on the bullet's layer.
        if (GunObject.btype.bullet == asset.bulletType)
        {
            bullet.rb.velocity = bullet.transform.right * (asset.bulletSpeed + upgrades.Distance);
        }
        else if (GunObject.btype.line == asset.bulletType)
        {
            bullet.ld.lineForce = asset.lineForce;
            bullet.ld.DrawLine(bullet.gameObject.layer);
        }

    }

    /// <summary>
    /// Unless the explosion hits all bodies, the bullet layer follows the holder's body layer; an
    /// unmatched layer leaves the bullet layer as it was.
    /// </summary>
    private void SetBulletLayer(CollisionEffectsController bullet)
    {
        if ((bullet.explosionCon != null && !bullet.explosionCon.explodeAllBodies) || bullet.explosionCon == null)
        {
            if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
            else if (gp.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
                bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
        }
    }

    private void SetIgnoreCollision(Collider2D bulletCol)
    {
        Collider2D shieldCol = null;
        if (gp.type == CharacterType.Player)
        {
            if (gp.player.specials != null && gp.player.specials.wwShield != null)
                shieldCol = gp.player.specials.wwShield.col;
        }
        else
        {
            if (gp.bot.specials != null && gp.bot.specials.wwShield != null)
                shieldCol = gp.bot.specials.wwShield.col;
        }
        // witcherShield is checked after wwShield, so it wins when both exist, and only one shield
        // collider is ignored.
        if (gp.type == CharacterType.Player)
        {
            if (gp.player.specials != null && gp.player.specials.witcherShield != null)
                shieldCol = gp.player.specials.witcherShield.col;
        }
        else
        {
            if (gp.bot.specials != null && gp.bot.specials.witcherShield != null)
                shieldCol = gp.bot.specials.witcherShield.col;
        }
        if (shieldCol != null)
            Physics2D.IgnoreCollision(bulletCol, shieldCol);
    }

    private void Shell()
    {
        if (asset.shellPrefab != null && shellPosition != null)
        {
            var shellObj = ObjectPooler.instance.GetPooledObject(asset.shellPrefab, Vector3.zero, default(Quaternion));
            shellObj.transform.position = shellPosition.position;
            shellObj.SetActive(true);
        }
    }

    /// <summary>
    /// canShoot stays false for the whole burst and its cooldown.
    /// </summary>
    private IEnumerator BurstFireCooldown()
    {
        canShoot = false;
        // Shot count is shotsToCooldown + floor(ExtraShot).
        for (int i = 0; i < asset.shotsToCooldown + Mathf.FloorToInt(upgrades.ExtraShot); ++i)
        {
            // If the holder drops the gun mid-burst, shooting is re-enabled and the burst ends.
            if (gp == null)
            {
                canShoot = true;
                yield break;
            }
            Shell();
            Flash();
            int seed = UnityEngine.Random.Range(0, 1000);
            // Online, only the master client sends Bullet, while shell and flash run on every
            // client that received Fire.
            if (PhotonNetwork.IsConnected)
            {
                if (PhotonNetwork.IsMasterClient)
                    pView.RPC("Bullet", RpcTarget.All, gp.joystick, seed);
            }
            else
                Bullet(gp.joystick, seed);
            // Waits between shots but not after the last; with three shots it waits after shots 0
            // and 1.
            if (i != asset.shotsToCooldown - 1 + Mathf.FloorToInt(upgrades.ExtraShot))
                yield return new WaitForSeconds(asset.fireRate + upgrades.Rate);
        }
        // For WeaponType.激光枪 the laserOverload clip plays before the cooldown.
        if (asset.weaponType == WeaponType.激光枪)
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.laserOverload);
        // Cooldown is cooldownTime + upgrades.Cooldown.
        yield return new WaitForSeconds(asset.cooldownTime + upgrades.Cooldown);
        canShoot = true;
    }

    public void SetAim(bool b)
    {
        // Only writes a value when it differs from the current one.
        if (aim == null)
            return;
        if (aim.line != null && aim.line.enabled != b)
            aim.line.enabled = b;

        if (aim.enabled != b)
            aim.enabled = b;
    }

    internal void SetAfterPunchState(bool release)
    {
        AfterPunchDrop();
        ResetState();
        // Blocks pickup until NewTakeCooldown finishes.
        canBeTaken = false;
        if (!release)
        {
            // Random sideways impulse within ±dropGunForce.x plus the full upward force; when
            // release is true the whole impulse is halved.
            rb.AddForce(new Vector2((UnityEngine.Random.Range(-GlobalController.instance.gameSettings.dropGunForce.x, GlobalController.instance.gameSettings.dropGunForce.x)), (GlobalController.instance.gameSettings.dropGunForce.y)), ForceMode2D.Impulse);
        }
        else
        {
            rb.AddForce(new Vector2((UnityEngine.Random.Range(-GlobalController.instance.gameSettings.dropGunForce.x, GlobalController.instance.gameSettings.dropGunForce.x)), (GlobalController.instance.gameSettings.dropGunForce.y)) / 2, ForceMode2D.Impulse);
        }
        StartCoroutine(NewTakeCooldown());
    }

    private IEnumerator NewTakeCooldown()
    {
        // The collider comes back after 0.2 s, and pickup is allowed only after a further
        // takeCooldown.
        yield return new WaitForSeconds(0.2f);
        col.enabled = true;
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.takeCooldown);
        canBeTaken = true;
    }

    private void DisableNotTakenEffect()
    {
        if (notTakenEffect != null)
        {
            var main = notTakenEffect.main;
            // Doubling speed before Stop makes the remaining particles finish sooner.
            main.simulationSpeed = 1.5f;
            notTakenEffect.Stop();
        }
    }

    private void StopDisableGun()
    {
        if (disableGun != null)
            StopCoroutine(disableGun);
        if (disableGunEffect != null)
            disableGunEffect.onCallback = false;
        // Also restores full opacity, undoing a partial fade.
        for (int i = 0; i < renderers.Length; ++i)
            renderers[i].color = Color.white;
    }

    private IEnumerator DisableGun()
    {
        if (disableGunEffect != null)
            disableGunEffect.onCallback = true;
        // After disableGunTime the gun freezes, loses its collider and can no longer be taken.
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.disableGunTime);
        canBeTaken = false;
        rb.isKinematic = true;
        col.enabled = false;
        DisableNotTakenEffect();
        float time = 0;
        Color targetColor = new Color(1, 1, 1, 0);
        // Alpha fades from 1 to 0 over 0.2 s, because time is normalised by dividing deltaTime by
        // 0.2.
        while (time < 1)
        {
            time += Time.deltaTime / 0.2f;
            for (int i = 0; i < renderers.Length; ++i)
                renderers[i].color = Color.Lerp(Color.white, targetColor, time);
            yield return null;
        }
        // With a notTakenEffect the gun is left active here; only without one is it deactivated.
        if (notTakenEffect == null)
        {
            gameObject.SetActive(false);
        }
        disableGun = null;
    }
}
