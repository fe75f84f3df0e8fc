/*
 * Attaches a held gun to a ragdoll character's arms through 2D joints and keeps it aimed along a
 * joystick direction each frame. GetGun picks a two-hand or one-hand joint setup from the gun's
 * tag, and DropGun or DropGunOnPunch undo it through SetAfterGunState. On the owning client, or
 * when offline, Update reads the aim, turns facing changes into
 * SetFlippedGunHands/SetNormalGunHands RPCs sent to every client, and toggles melee when no gun is
 * held. The joystick is streamed to remote copies, so each client rotates the gun itself.
 * FixedUpdate runs the HarleyQueen hammer special on the owner.
 */
using Managers;
using UnityEngine;
using Photon.Pun;
using Person;
using ArtificialIntelligence;
using Ragdoll.Targets;

public class GunPosition : MonoBehaviour, IPunObservable
{
    [Header("Two Hand Gun Setup")]
    public Vector2 rightConnectedAnchor;
    public Vector2 leftConnectedAnchor;
    /// <summary>
    /// Anchor on the chest for a two-hand gun's DistanceJoint2D. ChangeGunScalePos mirrors its x on
    /// each flip.
    /// </summary>
    public Vector2 gunDefaultPosition;
    /// <summary>
    /// Taken from the current two-hand gun in SetTwoHandGun, and reused by ChangeGunScalePos.
    /// </summary>
    DistanceJoint2D dJoint;
    public float defaultArmGravity = 3f;
    /// <summary>
    /// Index 0 is the left arm and index 1 the right, filled in Start. Their gravity is zeroed
    /// while a gun is held and set back to defaultArmGravity afterwards.
    /// </summary>
    private Rigidbody2D[] armsRB = new Rigidbody2D[2];
    
    [Header("One Hand Gun Setup")]
    public Vector2 oneHandDefaultPos;
    public Rigidbody2D shootingArm;
    /// <summary>
    /// Scales the joystick when moving the one-hand anchor: x scales joystick.x and y scales
    /// joystick.y.
    /// </summary>
    public Vector2 joystickMod;
    private SpringJoint2D oneHandGunSJ;
    
    [Header("Other")]
    [SerializeField] internal CharacterType type;
    [SerializeField] internal InputManager inputManager;
    public Rigidbody2D chest;
    public DistanceJoint2D leftArm;
    public DistanceJoint2D rightArm; 
    public GameObject harleyHammer;
    private HarleyHammer hHammer;
    private bool harleyCanHit = true;
    public bool enableMelee = true;
    internal Rigidbody2D gunRB;
    internal Player player;
    internal Bot bot;
    /// <summary>
    /// The facing the hands and gun are currently set up for. Update compares it with the joystick
    /// and with the body's own flip to decide when to send a flip RPC.
    /// </summary>
    internal bool flip;
    [HideInInspector] public bool twoHands; 
    [HideInInspector] public bool hasGun;
    [HideInInspector] public Vector2 joystick;
    /// <summary>
    /// Copy of the joystick taken before gun assist can overwrite joystick with the direction to
    /// otherTarget.
    /// </summary>
    internal Vector2 rawJoystick;
    internal Target user;
    internal PhotonView photonView;
    internal bool melee;
    Ragdoll.Arena.MeleeCon meleeCon;
    /// <summary>
    /// Aim-assist target, set by SetOtherTarget whenever the "allTargets" message fires.
    /// </summary>
    internal Transform otherTarget;
    internal SpecialType specialType;
    /// <summary>
    /// Both the Bot and Player branches read the specials component, so the matching component must
    /// be on this object. Arm joints stay off until a gun is taken.
    /// </summary>
    private void Start()
    {
        if (harleyHammer != null)
        {
            hHammer = harleyHammer.GetComponent<HarleyHammer>();
        }

        if (enableMelee)
        {
            meleeCon = GetComponent<Ragdoll.Arena.MeleeCon>();

        }
        if (type == CharacterType.Bot)
        {
            bot = GetComponent<Bot>();
            if (meleeCon != null)
            {
                meleeCon.isBot = true;
            }

            if (bot.specials != null)
            {
                specialType = bot.specials.specialType;
            }
        }
        else
        {
            player = GetComponent<Player>();
            if (meleeCon != null)
            {
                meleeCon.isBot = false;
            }

            if (player.specials != null)
            {
                specialType = player.specials.specialType;
            }
        }

        photonView = PhotonView.Get(this);
        user = GetComponent<Target>();
        armsRB[0] = leftArm.GetComponent<Rigidbody2D>();
        armsRB[1] = rightArm.GetComponent<Rigidbody2D>();
        if (!hasGun)
        {
            leftArm.enabled = false;
            rightArm.enabled = false;
        }
    }

    private void TakeGunStatistic()
    {
        // Counts the pickup only for the owning client when online, or offline only for the human
        // player outside the tutorial, so remote copies and bots add nothing.
        if ((PhotonNetwork.IsConnected && photonView.IsMine) ||
            !(PhotonNetwork.IsConnected) && user.type == TargetType.Player && !player.hm.tutorial)
        {
            PlayFabStats.instance.IncrementLocalStat(StatName.takeGun, 1, true);   
        }
    }
    
    // Get Gun
    public void GetGun(Rigidbody2D gun)
    { 
        // A held gun is dropped first, so its joints and arm gravity are reset before the new
        // gun's setup runs.
        if (hasGun)
        {
            DropGun();
        }

        if (melee)
        {
            meleeCon.StopMelee();
        }

        gunRB = gun;
        gunRB.GetComponent<Joint2D>().enabled = true;
        // Zero gravity lets the joints alone hold the gun up. DropGun sets it back to 3.
        gunRB.gravityScale = 0;
        // The "twoHandGun" tag is the only thing that picks the two-arm distance-joint setup over
        // the one-arm spring setup.
        if (gunRB.gameObject.CompareTag("twoHandGun"))
        {
            twoHands = true;
            SetTwoHandGun();
        }
        else
        {
            twoHands = false;
            SetOneHandGun();
        }
        AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.takeGunAudio);
        TakeGunStatistic();
        // Set last, so the DropGun call above sees the previous gun state.
        hasGun = true;
    }
    
    // Get Gun
    [PunRPC]
    private void GetGun(int id)
    {
        // RPC form: the gun is found on each client by its PhotonView id, since a Rigidbody2D
        // reference can't be sent.
        var gun = PhotonView.Find(id).GetComponent<Rigidbody2D>();
        GetGun(gun);
    }

    // If player get, 2-hand gun, this func call
    void SetTwoHandGun()
    {
        dJoint = gunRB.GetComponent<DistanceJoint2D>();
        dJoint.enabled = true;
        // The gun hangs from the chest at gunDefaultPosition, and both hands are joined to it at
        // their anchors.
        dJoint.connectedBody = chest;
        dJoint.connectedAnchor = gunDefaultPosition;
        
        leftArm.enabled = true;
        rightArm.enabled = true;
        leftArm.connectedBody = gunRB;
        rightArm.connectedBody = gunRB;
        
        // The joints follow the body's current facing. When facing left, the hand anchors swap and
        // ChangeGunScalePos mirrors the gun and the chest anchor, which was just reset to the
        // unflipped gunDefaultPosition.
        bool flipped = type == CharacterType.Player ? player.flip : bot.flip;
        if (!flipped)
        {
            leftArm.connectedAnchor = leftConnectedAnchor;
            rightArm.connectedAnchor = rightConnectedAnchor;
        }
        else
        {
            leftArm.connectedAnchor = rightConnectedAnchor;
            rightArm.connectedAnchor = leftConnectedAnchor;
            ChangeGunScalePos();
        }

        flip = flipped;
        foreach (var armRB in armsRB)
        {
            armRB.gravityScale = 0f;
        }
    }
    
    // If player get, 1-hand gun, this func call
    void SetOneHandGun()
    {
        // A one-hand gun hangs from the chest on a spring. Only the left arm joint holds it, at
        // the gun's origin, and that arm's hinge limits are lifted so it can follow the aim
        // freely.
        oneHandGunSJ = gunRB.GetComponent<SpringJoint2D>();
        oneHandGunSJ.enabled = true;
        oneHandGunSJ.connectedBody = chest;
        oneHandGunSJ.connectedAnchor = oneHandDefaultPos;
        flip = type == CharacterType.Player ? player.flip : bot.flip;
        leftArm.enabled = true;
        rightArm.enabled = false;
        leftArm.connectedBody = gunRB;
        leftArm.connectedAnchor = Vector2.zero;
        leftArm.GetComponent<HingeJoint2D>().useLimits = false;
        armsRB[0].gravityScale = 0f;
        // The shooting arm is weightless too. SetAfterGunState restores its gravity along with
        // both arms.
        shootingArm.gravityScale = 0f;

    }
    
    // Drop immediately
    public void DropGun()
    {
        if (gunRB != null)
        {
            // Aiming is switched off before the gun joint is released.
            gunRB.GetComponent<GunController>().SetAim(false);
            gunRB.GetComponent<Joint2D>().enabled = false;
            // Resets any mirroring from flips, unparents the gun, restores its gravity and throws
            // it with an impulse of 10 toward where the character faces.
            gunRB.transform.localScale =  Vector3.one;
            gunRB.transform.parent = null;
            gunRB.gravityScale = 3;

            if (!flip)
            {
                gunRB.AddForce(Vector2.right * 10f, ForceMode2D.Impulse);
            }
            else
            {
                gunRB.AddForce(-Vector2.right * 10f, ForceMode2D.Impulse);
            }

            // Cleared so Update stops rotating the dropped gun.
            gunRB = null;
        }
        // Runs even when no gun was held, so arm joints and gravity always end up in the no-gun
        // state.
        SetAfterGunState();

    }
    
    // When player lose a gun
    void SetAfterGunState()
    {
        hasGun = false;
        foreach (var armRB in armsRB)
        {
            armRB.gravityScale = defaultArmGravity;
        }
        leftArm.enabled = false;
        rightArm.enabled = false;
        // Puts back the hinge limits lifted in SetOneHandGun.
        leftArm.GetComponent<HingeJoint2D>().useLimits = true;
        shootingArm.gravityScale = defaultArmGravity;
    }
    
    // After punch
    [PunRPC]
    public void DropGunOnPunch(bool release)
    {
        // Unlike DropGun, scale, parent, gravity and the throw are left to the gun's
        // GunController.SetAfterPunchState, with the release flag passed through.
        if (gunRB != null)
        {
            gunRB.GetComponent<Joint2D>().enabled = false;
            gunRB.GetComponent<GunController>().SetAfterPunchState(release);
            gunRB = null;
        }
        
        SetAfterGunState();

    }

    // If player flip to the right, rpc set normal gun hands with joints
    [PunRPC]
    void SetNormalGunHands()
    {
        // Sets the elbow joint limits back to the normal range on the player or bot ragdoll.
        if (type == CharacterType.Player)
        {
            player.ChangeJointLimit(player.iAnimation.elbowJoints, player.iAnimation.elbowNormalMin,
                player.iAnimation.elbownNormalMax);
        }
        else
        {
            bot.ChangeJointLimit(bot.iAnimation.elbowJoints, bot.iAnimation.elbowNormalMin, bot.iAnimation.elbownNormalMax);
 
        }
        
        // If player has a gun, change scale and distance joint for gun
        if (twoHands && gunRB != null)
        {
            ChangeGunScalePos(); 
            leftArm.connectedAnchor = leftConnectedAnchor;
            rightArm.connectedAnchor = rightConnectedAnchor;
        }

        if (melee)
        {
            meleeCon.SetNormalJoints();
        }
        
        // Updated last so Update stops sending this RPC once the state matches.
        flip = false;
    }

    // If player flip to the left, rpc set flipped gun hands with joints
    [PunRPC]
    void SetFlippedGunHands()
    {
        if (type == CharacterType.Player)
        {
            player.ChangeJointLimit(player.iAnimation.elbowJoints, player.iAnimation.elbowFlipMin,
                player.iAnimation.elbowFlipMax);
        }
        else
        {
            bot.ChangeJointLimit(bot.iAnimation.elbowJoints, bot.iAnimation.elbowFlipMin, bot.iAnimation.elbowFlipMax);
        }
        
        // For immediately flip gun
        if (twoHands && gunRB != null)
        {
            ChangeGunScalePos();
            leftArm.connectedAnchor = rightConnectedAnchor;
            rightArm.connectedAnchor = leftConnectedAnchor;
        }
        
        if (melee)
        {
            meleeCon.SetFlippedJoints();
        }

        flip = true;
    }

    // Change gun position to flipped state
    void ChangeGunScalePos()
    {
        // Toggles rather than sets, so each facing change must run it exactly once. Example: scale
        // x 1 and anchor (0.5, 0.2) become -1 and (-0.5, 0.2).
        Vector3 gunScale = gunRB.transform.localScale;
        gunScale.x *= -1f;
        gunRB.transform.localScale = gunScale;
        Vector2 dJointPos = dJoint.connectedAnchor;
        dJointPos.x *= -1f;
        dJoint.connectedAnchor = dJointPos;
    }

    // Set melee if player doesn't have a gun
    [PunRPC]
    void SetMelee()
    {
        // Melee joints are picked from the current hand facing.
        if (flip)
        {
            meleeCon.SetFlippedJoints();
        }
        else
        {
            meleeCon.SetNormalJoints();
        }

        melee = true;
    }
    
    void Update()
    {
        // Input and flip decisions run only on the owner, or offline. The RPCs carry the result to
        // every client, including this one.
        if ((PhotonNetwork.IsConnected && photonView.IsMine) || !(PhotonNetwork.IsConnected))
        {
            // Get Joystick vector
            if (type == CharacterType.Player)
            {
                // Only players read input here. Bots set joystick through BotJoystick.
                joystick = inputManager.GunJoystick();
                rawJoystick = joystick;
            }

            bool checkFlip = type == CharacterType.Player ? player.flip : bot.flip;
            
            MeleeCheck();
            
            // Rotate hands
            if (joystick.x < 0 && !flip)
            {
                if(PhotonNetwork.IsConnected)
                {
                    photonView.RPC("SetFlippedGunHands", RpcTarget.All );
                }
                else
                {
                    SetFlippedGunHands();
                }
            }
            else if (joystick.x > 0 && flip)
            {
                if(PhotonNetwork.IsConnected)
                {
                    photonView.RPC("SetNormalGunHands", RpcTarget.All );
                }
                else
                {
                    SetNormalGunHands();
                }
            }
            else if (joystick.x == 0 && checkFlip != flip)
            {
                if (checkFlip == true)
                {
                    if(PhotonNetwork.IsConnected)
                    {
                        photonView.RPC("SetFlippedGunHands", RpcTarget.All );
                    }
                    else
                    {
                        SetFlippedGunHands();
                    }
                }
                else
                {
                    if(PhotonNetwork.IsConnected)
                    {
                        photonView.RPC("SetNormalGunHands", RpcTarget.All );
                    }
                    else
                    {
                        SetNormalGunHands();
                    }
                }
            }

            
        }
        
        // Runs on every client, including remote copies, whose joystick comes from
        // OnPhotonSerializeView.
        if (gunRB != null )
        {
            // Gun assist
            if (otherTarget != null && type == CharacterType.Player && Vector2.Distance(transform.position, otherTarget.position) < GlobalController.instance.gameSettings.distanceToCheck && 
                Vector2.Angle(joystick, otherTarget.position - gunRB.transform.position) < GlobalController.instance.gameSettings.assistAngle &&
                joystick != Vector2.zero)
            {
                joystick = (otherTarget.position - gunRB.transform.position).normalized;
            }
            
            if (!twoHands)
            {
                OneHandGunControl();
            }
            
            // Gun rotation
            if (gunRB.transform.localScale.x < 0)
            {
                gunRB.transform.right = -joystick;  
            }
            else
            {
                gunRB.transform.right = joystick;
            }
            
            // Keeps only the z rotation, dropping any x/y rotation that setting transform.right
            // can produce, so the gun stays in the 2D plane.
            gunRB.transform.rotation = Quaternion.Euler(0f, 0f, gunRB.transform.rotation.eulerAngles.z);
        }
    }

    private void FixedUpdate()
    {
        // The Harley special is checked only by the owner, or offline, and HarleyHit is then sent
        // to all clients.
        if ((PhotonNetwork.IsConnected && photonView.IsMine) || !(PhotonNetwork.IsConnected))
        {
            HarleyQueen();
        }
    }

    // Get and set bot joystick
    internal void BotJoystick(Vector2 normalizedDirection)
    {
        // Bots skip the input read in Update, so their aim arrives here. The raw copy stays equal
        // until gun assist changes joystick.
        joystick = normalizedDirection;
        rawJoystick = joystick;
    }

    // Check melee for if player use Auto-shoot or for bot
    void MeleeCheck()
    {
        // Picking up a gun ends melee mode locally without any RPC.
        if (hasGun && melee)
        {
            melee = false;
        }

        InputType inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
        if (type == CharacterType.Player)
        {
            // For players using moveAndShoot controls, melee is started and stopped by the trigger
            // callbacks instead. Otherwise a non-zero aim with no gun starts melee and a zero aim
            // stops it.
            if (!hasGun && meleeCon != null && inputType != InputType.moveAndShoot)
            {
                if (!melee && joystick != Vector2.zero)
                {
                    if(PhotonNetwork.IsConnected)
                    {
                        photonView.RPC("SetMelee", RpcTarget.All );
                    }
                    else
                    {
                        SetMelee();
                    }
                }
                else if (melee && joystick == Vector2.zero)
                {
                    if(PhotonNetwork.IsConnected)
                    {
                        photonView.RPC("StopMelee", RpcTarget.All );
                    }
                    else
                    {
                        meleeCon.StopMelee();
                    }
                }
            } 
        } 
        else if(!hasGun && meleeCon != null) 
        {
            if (!melee && joystick != Vector2.zero)
            {
                if(PhotonNetwork.IsConnected)
                {
                    photonView.RPC("SetMelee", RpcTarget.All );
                }
                else
                {
                    SetMelee();
                }
            }
            else if (melee && joystick == Vector2.zero)
            {
                if(PhotonNetwork.IsConnected)
                {
                    photonView.RPC("StopMelee", RpcTarget.All );
                }
                else
                {
                    meleeCon.StopMelee();
                }
            }
        }
    }

    // HarleyQueen special
    private void HarleyQueen()
    {
        // harleyCanHit is the cooldown gate. HarleyHit clears it and HarleyCanHit sets it again.
        if (specialType == SpecialType.HarleyQueen && harleyCanHit)
        {
            // Layermask for HarleyCheck
            int harleyCheck;
            // A character on the body layer searches the "enemyBody" layer, and any other
            // character searches "body", so the ray only finds the other side.
            if (gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                harleyCheck = LayerMask.GetMask("enemyBody");
            }
            else
            {
                harleyCheck = LayerMask.GetMask("body");
            }

            // Look for raycast
            RaycastHit2D hit2D = Physics2D.Raycast(transform.position, Vector2.down,
                GlobalController.instance.gameSettings.specials.raycastLength, harleyCheck);
            if (hit2D )
            {
                // Hits only when something tagged "head" lies below within raycastLength, and only
                // while the hammer isn't already active.
                if (!harleyHammer.activeSelf && hit2D.rigidbody.gameObject.CompareTag("head"))
                {
                    if (PhotonNetwork.IsConnected)
                    {
                        photonView.RPC("HarleyHit", RpcTarget.All, hit2D.point);
                    }
                    else
                    {
                        HarleyHit(hit2D.point);
                    }
                }
            
            }
        }
    }

    [PunRPC]
    void HarleyHit(Vector2 point)
    {
        // Sets the hammer's target to the hit point and shows it. HarleyCanHit runs after
        // harleyHitCooldown seconds to allow the next hit.
        harleyCanHit = false;
        hHammer.target = point;
        harleyHammer.SetActive(true);
        Invoke(nameof(HarleyCanHit), GlobalController.instance.gameSettings.specials.harleyHitCooldown);
    }

    void HarleyCanHit()
    {
        harleyCanHit = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (meleeCon != null)
        {
            // Own layer is removed from the body mask, so checkBodyLayer is true only for bodies
            // on other layers. Example: own layer 8, mask with bits 8 and 9 gives targetMask bit
            // 9, so a collider on layer 9 passes and one on layer 8 doesn't.
            LayerMask targetMask =  GlobalController.instance.gameSettings.layerMask.bodyLayerMask &
                                    ~(1 << gameObject.layer);
            bool checkBodyLayer = targetMask == (targetMask | 1 << other.gameObject.layer);
            InputType inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            if (type == CharacterType.Player)
            {
                // With moveAndShoot controls, a player's melee starts on touching another body.
                // Bots also need a non-zero aim. Online, only the master client sends the RPC, so
                // it goes out once.
                if (checkBodyLayer && inputType == InputType.moveAndShoot && !melee)
                {
                    if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                    {
                        photonView.RPC("SetMelee", RpcTarget.All );
                    }
                    else if (!PhotonNetwork.IsConnected)
                    {
                        SetMelee();
                    }
                }
            }
            else
            {
                if (checkBodyLayer && joystick != Vector2.zero && !melee)
                {
                    if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                    {
                        photonView.RPC("SetMelee", RpcTarget.All );
                    }
                    else if (!PhotonNetwork.IsConnected)
                    {
                        SetMelee();
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (meleeCon != null)
        {
            LayerMask targetMask =  GlobalController.instance.gameSettings.layerMask.bodyLayerMask &
                                    ~(1 << gameObject.layer);
            bool checkBodyLayer = targetMask == (targetMask | 1 << other.gameObject.layer);

            InputType inputType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            if (type == CharacterType.Player)
            {
                // Ends melee when the other body leaves. Bots also need their aim to be zero.
                if (checkBodyLayer && inputType == InputType.moveAndShoot && melee)
                {
                    if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                    {
                        photonView.RPC("StopMelee", RpcTarget.All );
                    }
                    else if (!PhotonNetwork.IsConnected)
                    {
                        meleeCon.StopMelee();
                    }
                }
            }
            else
            {
                if (checkBodyLayer && joystick == Vector2.zero && melee )
                {
                    if(PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
                    {
                        photonView.RPC("StopMelee", RpcTarget.All );
                    }
                    else if (!PhotonNetwork.IsConnected)
                    {
                        meleeCon.StopMelee();
                    }
                }
            }
        }
    }

    // Flip one-hand gun and move its anchor with the joystick
    void OneHandGunControl()
    {
        // Forces scale x to exactly -1 or 1 from the aim or the facing. Example: aiming left gives
        // -1. With zero aim, the current flip decides.
        if ((joystick.x < 0 || flip) && gunRB.transform.localScale.x != -1)
        {
            Vector2 gunScale = gunRB.transform.localScale;
            gunScale.x = -1;
            gunRB.transform.localScale = gunScale;
        } else if ((joystick.x > 0 || !flip) && gunRB.transform.localScale.x != 1)
        {
            Vector2 gunScale = gunRB.transform.localScale;
            gunScale.x = 1;
            gunRB.transform.localScale = gunScale;
        }

        var handPos = oneHandGunSJ.connectedAnchor;
        // With aim, the spring anchor leads the hand. Example: joystick (0.5, 0.8), joystickMod
        // (0.4, 0.3), default y 0.2 gives anchor (0.2, 0.44).
        if (joystick != Vector2.zero)
        {
            handPos.x = joystick.x * joystickMod.x;
            handPos.y = oneHandDefaultPos.y + joystick.y * joystickMod.y;
        }
        else
        {
            // With no aim, the anchor goes back to the default x, mirrored when flipped.
            // joystick.y is 0 here, so y becomes oneHandDefaultPos.y.
            if (!flip && handPos.x != oneHandDefaultPos.x)
            {
                handPos.x = oneHandDefaultPos.x;
            }
            else if (flip && handPos.x != -oneHandDefaultPos.x)
            {
                handPos.x = -oneHandDefaultPos.x;
            }
            handPos.y = oneHandDefaultPos.y + joystick.y;
        }

        oneHandGunSJ.connectedAnchor = handPos;
    }

    // IPunObservable for synchronize
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner writes its joystick and remote copies read it, so every client can rotate the
        // gun in Update. Flips and melee travel by RPC instead.
        if (stream.IsWriting )
        {
            // We own this player: send the others our data
            stream.SendNext(joystick);

        }
        else
        {
            // Network player, receive data
            this.joystick = (Vector2) stream.ReceiveNext();
        }
    }
    
    void SetOtherTarget()
    {
        // Find for custom target
        if (PhotonNetwork.IsConnected)
        {
            // Online, the owner asks HealthDamageManager for a target, and every remote copy aims
            // at the local player. Offline, the player asks the manager and bots aim at the local
            // player.
            if (photonView.IsMine)
            {
                otherTarget = FindObjectOfType<HealthDamageManager>().FindOtherTarget();
            }
            else
            {
                otherTarget = Player.LocalPlayerInstance.transform;
            }
        }
        else
        {
            // For Bot Gun Position
            if (type == CharacterType.Player)
            {
                otherTarget = FindObjectOfType<HealthDamageManager>().FindOtherTarget();
            }
            else
            {
                otherTarget = Player.LocalPlayerInstance.transform;
            }
        }
    }

    private void OnEnable()
    {
        // SetOtherTarget is registered only while enabled, and the same delegate is removed in
        // OnDisable so it doesn't pile up over enable cycles.
        Messenger.AddListener("allTargets", SetOtherTarget);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("allTargets", SetOtherTarget);
    }

    private void OnDrawGizmosSelected()
    {
        if (gunRB != null && otherTarget != null)
        {
            // Shows the gun-assist range: a ray from the gun toward otherTarget, distanceToCheck
            // long.
            Gizmos.DrawRay(gunRB.position, (otherTarget.position - gunRB.transform.position).normalized * GlobalController.instance.gameSettings.distanceToCheck);
        }
    }
}
