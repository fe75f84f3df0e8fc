/*
 * Gun that sweeps its Z rotation along an AnimationCurve and fires pooled bullets, either at a
 * fixed rate (curved) or once per curve key (atKeys). Nothing runs until the startSpawn message
 * sets startMove, and slideMiddle stops the turret for good. With buttons assigned, firing waits
 * until a button is on: moveWhilePressed makes firing follow the buttons, otherwise the first
 * press latches it on. Online, only the master client advances the timers and sends Fire as an RPC
 * to all clients, so the flash, shell and bullet appear on every client.
 */
using Photon.Pun;
using UnityEngine;

public class Turret : MonoBehaviour
{
    public TurretType type;
    public OnOffButton[] buttons;
    public bool moveWhilePressed;
    public Transform shootPoint;
    public Transform shellPosition;
    Transform gun;
    public float curveDelay;
    public AnimationCurve curve;
    public float maxAngle;
    public float curveSpeed;
    public float lineForce;
    public CollisionEffectsController bulletPrefab;
    public GameObject shellPrefab;
    public ParticleSystem flash;
    public ParticleSystem systemToRotate;
    AudioClip shootAudio;
    public float fireRate;
    public float bulletSpeed;

    bool startFire;
    /// <summary>
    /// The mainTime at which the curved turret may fire next.
    /// </summary>
    float time;
    ParticleSystem.MainModule flashMain;
    float startRot;

    float curveTime;
    PhotonView photonView;
    float startZ;
    Keyframe[] keyframes;
    /// <summary>
    /// Index of the next key at which the atKeys turret will fire.
    /// </summary>
    int thisFrame;
    /// <summary>
    /// Time of the curve's last key; combined with completeCurveMod, it shifts the curve argument
    /// by whole cycles.
    /// </summary>
    float completeCurveTime;
    /// <summary>
    /// Number of atKeys cycles completed so far; it stays 0 for the curved type.
    /// </summary>
    int completeCurveMod;
    /// <summary>
    /// Seconds counted only while startFire is true; it drives fire timing and, for the curved
    /// type, curveTime.
    /// </summary>
    float mainTime;
    bool end;
    bool startMove;
    bool turretActivation;

    private void Start()
    {
        gun = transform;
        startZ = gun.transform.eulerAngles.z;
        if (bulletPrefab.effectsList.playAudio)
        {
            var audio = AudioManager.instance.audioFiles.GetAudioByEnum(bulletPrefab.effectsList.type);
            if (audio != null)
            {
                shootAudio = audio.shootAudio;
            }
        }
        photonView = PhotonView.Get(this);
        // With no buttons, the turret fires as soon as it has started.
        if (buttons.Length != 0)
        {
            startFire = false;
        }
        else
        {
            startFire = true;
        }
        keyframes = curve.keys;
        // curve must have at least one key.
        completeCurveTime = keyframes[keyframes.Length - 1].time;

        if (systemToRotate != null)
        {
            flashMain = systemToRotate.main;
            // startRotation is stored in radians; it is kept here in degrees so Flash can subtract
            // the gun's angle.
            startRot = flashMain.startRotation.constant * Mathf.Rad2Deg;
        }
    }

    private void Update()
    {
        if (!startMove)
        {
            return;
        }
        if (end)
        {
            return;
        }

        // Non-master clients don't advance timers or rotation here; their shots come from the
        // master's RPC.
        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
        {
            return;
        }
        CheckButtons();
        if (startFire)
        {
            mainTime += Time.deltaTime;
        }
        if (mainTime >= curveDelay && startFire)
        {
            if (type == TurretType.curved)
            {
                // curveTime starts from zero once curveDelay has passed; for example, curveDelay 1
                // and mainTime 1.5 give 0.5.
                curveTime = mainTime - curveDelay;
                // time starts at 0, so the first shot comes as soon as the delay ends, and later
                // shots follow every fireRate seconds.
                if (mainTime >= time)
                {
                    if (!PhotonNetwork.IsConnected)
                    {
                        Fire();
                    }
                    else
                    {
                        if (PhotonNetwork.IsMasterClient)
                        {
                            photonView.RPC("Fire", RpcTarget.All);
                        }
                    }
                    // The next shot is scheduled from the current mainTime, so a late frame delays
                    // the shots after it. For example, with fireRate 0.5, a shot at 1.52 sets the
                    // next one to 2.02.
                    time = mainTime + fireRate;
                }

            }
            else if (type == TurretType.atKeys)
            {
                FireAtKeys();
            }
        }


        // Runs even when the turret is not firing, so the gun holds its current pose. For example,
        // startZ 90, a curve value of 0.5 and maxAngle 40 give 110 degrees.
        gun.localRotation = Quaternion.Euler(0, 0, startZ + curve.Evaluate((curveTime + (completeCurveTime * completeCurveMod)) * curveSpeed) * maxAngle);
    }

    /// <summary>
    /// When curveTime reaches the next key, the gun snaps to that key's time, aims and fires; it
    /// then advances curveTime by the frame time. Passing the last key wraps to key 0 and counts a
    /// cycle without firing. With keys at 0, 1 and 2, shots come at 0 and 1, and reaching 2 starts
    /// the next cycle.
    /// </summary>
    void FireAtKeys()
    {
        if (curveTime >= keyframes[thisFrame].time)
        {
            curveTime = keyframes[thisFrame].time;
            thisFrame++;
            if (thisFrame >= keyframes.Length)
            {
                completeCurveMod++;
                thisFrame = 0;
                curveTime = 0;
                return;
            }
            gun.localRotation = Quaternion.Euler(0, 0, startZ + curve.Evaluate((curveTime + (completeCurveTime * completeCurveMod)) * curveSpeed) * maxAngle);
            if (!PhotonNetwork.IsConnected)
            {
                Fire();
            }
            else
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    photonView.RPC("Fire", RpcTarget.All);
                }
            }
        }
        curveTime += Time.deltaTime;
    }

    [PunRPC]
    void Fire()
    {
        Shell();
        Flash();
        Bullet();
    }

    void Flash()
    {
        if (flash != null)
        {
            // Stopping and clearing first restarts the flash, even if a new shot comes while it is
            // still playing.
            if (flash.isPlaying)
            {
                flash.Stop();
                flash.Clear();
            }
            if (systemToRotate != null)
            {
                // Subtracts the gun's world Z angle from the stored start rotation and converts
                // the result back to radians.
                flashMain.startRotation = (startRot - gun.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
            }
            flash.Play();
        }
    }

    void Bullet()
    {
        AudioManager.instance.PlayOneShotShootMixer(shootAudio);
        var bulletClass = ObjectPooler.instance.GetPooledBullet(bulletPrefab).Item1;
        var bullet = bulletClass.transform;
        bullet.position = shootPoint.position;
        // The bullet's right axis is aligned with shootPoint's up, the same direction as its
        // velocity.
        bullet.right = shootPoint.up.normalized;
        bullet.gameObject.SetActive(true);
        bulletClass.noTarget = true;
        bullet.gameObject.layer = GlobalController.instance.gameSettings.layerMask.turretBulletLayer;
        bulletClass.rb.velocity = shootPoint.up.normalized * bulletSpeed;
    }

    void Shell()
    {
        if (shellPrefab != null)
        {
            var shell = ObjectPooler.instance.GetPooledObject(shellPrefab);
            shell.transform.position = shellPosition.position;
            shell.SetActive(true);
        }
    }

    void CheckButtons()
    {
        if (end)
        {
            return;
        }
        // sum becomes true if any button is on; with no buttons it stays false.
        bool sum = false;
        if (buttons.Length != 0)
        {
            foreach (var button in buttons)
            {
                if (button.isOn)
                {
                    sum = true;
                    break;
                }
                else
                {
                    sum = false;
                }
            }
        }
        if (moveWhilePressed)
        {
            startFire = sum;
            // turretActivation holds the last state, so the activation sound plays only when the
            // turret goes from off to on.
            if (sum != turretActivation)
            {
                if (sum)
                {
                    AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.activateTurret);
                }
                turretActivation = sum;
            }
        }
        else
        {
            // Without moveWhilePressed, the first press latches firing on, and releasing the
            // button never turns it off.
            if (sum && !startFire)
            {
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.activateTurret);
                startFire = true;
            }
        }
    }
    /// <summary>
    /// end makes Update and CheckButtons return early from now on, so the gun also stops rotating.
    /// </summary>
    void OnSlideMiddle()
    {
        startFire = false;
        end = true;
    }

    void OnStart()
    {
        startMove = true;
    }

    /// <summary>
    /// Listeners exist only while the turret is enabled, so a disabled turret misses these
    /// messages.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("slideMiddle", OnSlideMiddle);
        Messenger.AddListener("startSpawn", OnStart);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("slideMiddle", OnSlideMiddle);
        Messenger.RemoveListener("startSpawn", OnStart);
    }
}
