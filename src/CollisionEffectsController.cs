/*
 * Decides what a pooled projectile or hazard does on contact. A collision first checks for a
 * mirror shield, which reflects the projectile and ends the handling. Otherwise, while canDamage
 * is set, the hit plays an impact effect and sound chosen by what was struck, then damages the
 * struck IDamageable. In a connected game with a living target, damage travels through
 * master-client RPCs to all clients; every other case goes through OneMoreChance and applies
 * damage locally. After a hit on a damageable, canDamage drops and, if a cooldown is set, comes
 * back after it.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Ragdoll.Offers;
using Ragdoll.Targets;
using Ragdoll.HealthSystem;
using Managers;

public class CollisionEffectsController : MonoBehaviour
{
    public ImpactEffectsList effectsList;

    /// <summary>
    /// Seconds before damage re-arms after a hit. A value of 0 leaves the object harmless until it
    /// is next enabled.
    /// </summary>
    public float damageCooldown;
    /// <summary>
    /// Seconds after enabling before the first hit can deal damage; 0 allows damage at once.
    /// </summary>
    public float startDamageDelay;

    /// <summary>
    /// Gate checked by CollisionVirtual. Every hit on a damageable clears it, and so does the start
    /// delay.
    /// </summary>
    internal bool canDamage = true;

    /// <summary>
    /// A hit on this unit's own health user is passed over unless noTarget is set.
    /// </summary>
    internal Target shootedUnit;                // the unit that shoot the bullet
    internal bool noTarget = false;              // is there shooted unit or not (in case shooted unit die + bullet still works)
    internal HealthDamageManager hdm;     // health damage manager work with ui elements - damage numbers
    internal PhotonView photonView;
    internal GunAudioFiles audioData;
    internal TurretAudioFiles turretAudioData;
    internal TrapAudioFiles trapAudioData;
    /// <summary>
    /// Added to effectsList.damage for every damage number and hit; for example, 20 + 5 sends 25.
    /// </summary>
    internal float extraDamage = 0f;             // additional damage added to the base damage
    internal Rigidbody2D rb;                      // link to rigidbody2D
    internal Ragdoll.Arena.LineDrawer ld;
    internal Collider2D col;
    internal Transform targetTransform;
    /// <summary>
    /// BulletDestroy reads this in its own Awake, and this class zeroes it on every enable.
    /// </summary>
    internal float lifeTimeMod = 0;
    internal float crabSpeedMod = 0;
    internal ExplosionCon explosionCon;
    /// <summary>
    /// Stops one instance from overlapping its own thorns sound.
    /// </summary>
    protected bool isPlaying;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        ld = GetComponent<Ragdoll.Arena.LineDrawer>();
        // May find nothing; every later use of hdm checks for null first.
        hdm = FindObjectOfType<HealthDamageManager>();
        photonView = PhotonView.Get(this);
        col = GetComponent<Collider2D>();

        // Only the audio set that matches the damageable type is loaded. The other two stay null,
        // and the play methods check for that before use.
        switch (effectsList.damagebleType)
        {
            case DamagebleType.Gun:
                if (effectsList.playAudio)
                    audioData = AudioManager.instance.audioFiles.GetAudioByEnum(effectsList.type);
                break;
            
            case DamagebleType.Turret:
                
                if (effectsList.playAudio)
                    turretAudioData = AudioManager.instance.audioFiles.GetTurretAudioByEnum(effectsList.type);
                break;
            
            case DamagebleType.Traps:
                
                if (effectsList.playAudio)
                    trapAudioData = AudioManager.instance?.audioFiles?.GetTrapAudioByEnum(effectsList.trapsType);
                break;
        }
    }

    private void OnEnable()
    {
        // Pooled objects keep their state between uses, so everything a previous shot changed is
        // reset here.
        shootedUnit = null;                 // reset all values for object pooler
        noTarget = false;                    // every time enabling this object
        col.enabled = true;                // enable collider
        extraDamage = 0;                    // disable extra damage
        lifeTimeMod = 0;
        crabSpeedMod = 0;

        canDamage = true;
        // Subclasses run their setup after the reset and before any start delay is applied.
        EnableVirtual();
        
        // Runs after canDamage is set to true, so the coroutine's false holds until the delay
        // ends.
        if (startDamageDelay > 0)
            StartCoroutine(StartDamageDelay());
    }

    public virtual void EnableVirtual(){}

    private void OnDisable()
    {
        targetTransform = null;
        col.enabled = false;                // collider disable every time after we disable this object
        // Stopping coroutines cancels any pending cooldown, start delay or thorns sound; OnEnable
        // re-arms canDamage when the object is reused.
        StopAllCoroutines();          // stop all coroutines
    }

    /// <summary>
    /// Get the effect for the body type of impact effects and play body audio effect
    /// </summary>
    /// <param name="other"></param>
    internal void BodyEffectAudio(Collision2D other)
    {
        // Body impact effects are skipped while GGManager.isTest is set; sounds still play.
        if(!GGManager.isTest)
            GetEffect(effectsList.bodyImpact, other, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, false);
        
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
                AudioManager.instance.PlayOneShotEffectsMixer(audioData.bodyImpactAudio);
        }
        else if (effectsList.damagebleType == DamagebleType.Turret)
        {
            if (turretAudioData != null)
            {
                var audioManager = AudioManager.instance;
                if (audioManager != null)
                    audioManager.PlayOneShotEffectsMixer(turretAudioData.bodyImpactAudio);
            }
        }
        else if (effectsList.damagebleType == DamagebleType.Traps)
        {
            // Among traps, only thorns play a body sound, and they do so through the rate-limited
            // path.
            if (effectsList.trapsType == TrapsType.Thorns)
                PlayWithDelayMethod();
        }
    }

    public virtual void PlayWithDelayMethod()
    {
        if (!isPlaying)
        {
            StartCoroutine(PlayWithDelay());
        }
    }

    private IEnumerator PlayWithDelay()
    {
        // The AudioManager flag and isPlaying stay raised for one physics step. This instance
        // cannot start another thorns clip until then.
        isPlaying = true;
        
        AudioManager.instance.isThornsPlaying = true;
        
        if (trapAudioData != null)
            AudioManager.instance?.PlayOneShotTrapEffectsMixer(trapAudioData.damageClip);

        yield return new WaitForFixedUpdate();

        AudioManager.instance.isThornsPlaying = false;
        isPlaying = false;
    }

    /// <summary>
    /// Get the effect for the obstacle type of impact effects and play obstacle audio effect
    /// </summary>
    /// <param name="other"></param>
    private void ObstacleEffectAudio(Collision2D other)
    {
        // Obstacles without their own effect fall back to the wall effect, and the sound below
        // falls back to the wall clip the same way.
        if (effectsList.obstacleImpact != null)
            GetEffect(effectsList.obstacleImpact, other, effectsList.obstacleImpactRotate, false, effectsList.makeObstacleChild, false);
        else
            GetEffect(effectsList.wallImpact, other, effectsList.wallImpactRotate, false, effectsList.makeWallChild, false);

        // Trap types play no sound on obstacles or walls.
        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
            {
                if (audioData.obstacleImpactAudio != null)
                    AudioManager.instance.PlayOneShotEffectsMixer(audioData.obstacleImpactAudio);
                
                else AudioManager.instance.PlayOneShotEffectsMixer(audioData.wallImpactAudio);
            }
        }
        else
        if (effectsList.damagebleType == DamagebleType.Turret)
            if (turretAudioData != null)
            {
                if (turretAudioData.obstacleImpactAudio != null)
                    AudioManager.instance?.PlayOneShotEffectsMixer(turretAudioData.obstacleImpactAudio);
                
                else AudioManager.instance.PlayOneShotEffectsMixer(turretAudioData.wallImpactAudio);
            }
    }

    /// <summary>
    /// Get the effect for the walls type of impact effects and play walls audio effect
    /// </summary>
    /// <param name="other"></param>
    private void WallEffectAudio(Collision2D other)
    {
        GetEffect(effectsList.wallImpact, other, effectsList.wallImpactRotate, false, effectsList.makeWallChild, false);

        if (effectsList.damagebleType == DamagebleType.Gun)
        {
            if (audioData != null)
                AudioManager.instance.PlayOneShotEffectsMixer(audioData.wallImpactAudio);
        }
        else
        if (effectsList.damagebleType == DamagebleType.Turret)
            if (turretAudioData != null)
                AudioManager.instance?.PlayOneShotEffectsMixer(turretAudioData.wallImpactAudio);
    }

    /// <summary>
    /// Just select the audio to play
    /// </summary>
    /// <param name="other"></param>
    internal void SelectAudioEffect(Collision2D other)
    {
        // Body is decided by layer mask first. Among other objects, only the obstacle and
        // trampoline tags count as obstacles; everything else is treated as a wall.
        if (CheckBody(other.gameObject))
            BodyEffectAudio(other);
        else
        if (other.gameObject.CompareTag("obstacle") || other.gameObject.CompareTag("trampoline"))
            ObstacleEffectAudio(other);
        else
            WallEffectAudio(other);
    }

    /// <summary>
    /// Collision enter 2d checking every object with a specific layer mask
    /// and if it body - apply shoot point and body effect, 
    /// if obstacles - play obstacle effect, 
    /// if walls - play wall effect
    /// </summary>
    /// <param name="other"></param>
    private void OnCollisionEnter2D(Collision2D other)
    {
        bool ifReturn;

        // A mirror-shield hit returns before CollisionVirtual. It plays no effect or sound, deals
        // no damage and leaves canDamage unchanged.
        MirrorShieldImpact(other, out ifReturn);

        if (ifReturn)
            return;

        CollisionVirtual(other);
    }

    /// <summary>
    /// Subclasses can replace the whole hit response; the default only deals damage while canDamage
    /// is set.
    /// </summary>
    public virtual void CollisionVirtual(Collision2D other)
    {
        if (canDamage)
            ApplyDamage(other);
    }

    private void MirrorShieldImpact(Collision2D other, out bool ifReturn)
    {
        ifReturn = false;
        
        // Needs both the shield layer and the mirrorShield tag.
        if (other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.shieldLayer &&
             other.gameObject.CompareTag("mirrorShield"))
        {
            // In Collision2D, otherRigidbody is this object's own body. A kinematic body is left
            // as it is.
            if(!other.otherRigidbody.isKinematic)
            {
                // Keeps the impact speed but turns it along the first contact normal and drops all
                // spin; a relative speed of 12 leaves at 12 along the normal.
                other.otherRigidbody.velocity = other.relativeVelocity.magnitude * other.GetContact(0).normal;
                other.otherRigidbody.angularVelocity = 0;;
            }
            
            ifReturn = true;
        }
    }

    /// <summary>
    /// Apply damage if it is not mirror shield
    /// </summary>
    /// <param name="other"></param>
    internal void ApplyDamage(Collision2D other)
    {
        // Effects and sound play for every contact, even when nothing is damaged.
        SelectAudioEffect(other);                               // play audio selection
        var health = other.gameObject.GetComponentInParent<IDamageable>();           // get the health interface from body

        // Returning here skips the canDamage reset, so walls and obstacles never start a cooldown.
        if (health == null) return;

        // A hit on the unit that fired is passed over, yet it still drops canDamage below.
        if (shootedUnit != health.CurrentHealthUser() || noTarget)                                   // If shootUnit not equal with target from health controller
        {                                                       // or there is no spot unit at all
            health.SetDamageFrom(shootedUnit);                         // Setting damage numbers from the spot unit

            // The else branch covers both offline play and a connected game whose target is
            // already dead.
            if (PhotonNetwork.IsConnected && PhotonNetwork.IsConnected && health.Alive())    // if it is a network game and the target is alive
            {
                // Only the master client sends these RPCs, which reach every client including
                // itself; other clients apply nothing here.
                if (PhotonNetwork.IsMasterClient)
                {
                    var photonViewThis = health.ThisPhotonView();
                    
                    if (hdm != null)
                    {
                        var photonViewLocal = (shootedUnit == null) ? null : PhotonView.Get(shootedUnit.gameObject);
                        // -2 tells the damage-number RPC that the shooter is missing or has no
                        // PhotonView.
                        var localId = (photonViewLocal == null) ? (-2) : photonViewLocal.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, localId, photonViewThis.ViewID, effectsList.damage + extraDamage);
                    }

                    // get the index of the body that was hit
                    int bodyId;
                    
                    // IndexOf also returns -1 when the struck rigidbody is not in BodyRB, so -1
                    // means no known body part either way.
                    if(health.BodyRB().Length > 0)
                        bodyId = System.Array.IndexOf(health.BodyRB(), other.rigidbody);
                    else
                        bodyId = -1;

                    photonViewThis.RPC("TakeDamageNetwork", RpcTarget.All, effectsList.damage + extraDamage, other.GetContact(0).point, other.GetContact(0).normal,
                            effectsList.deathForce, bodyId);
                }
            }
            else
            {
                OneMoreChance omc = new OneMoreChance();
                
                // If OneMoreChance returns true and the shooter is missing or still alive,
                // handling stops here with no damage and no cooldown. A true result with a dead
                // shooter falls through to normal damage.
                if (omc.GetOneMoreChanse(shootedUnit, health.CurrentHealthUser(), effectsList.damage + extraDamage, other, effectsList.deathForce, hdm, health))
                {
                    if (shootedUnit == null || shootedUnit != null && (shootedUnit.TargetHealth() > 0)) return;
                }

                // Damage numbers appear only for body-layer hits, while the damage below applies
                // to any IDamageable.
                if (CheckBody(other.gameObject) && hdm != null)
                    hdm.UpdateDamageAmount(shootedUnit, health.CurrentHealthUser(), effectsList.damage + extraDamage);

                health.TakeDamage(effectsList.damage + extraDamage, other, effectsList.deathForce);  // execute the take damage function
            }
        }

        // Any hit on an IDamageable disarms the object, even a passed-over hit on its own shooter.
        canDamage = false;

        // For example, with damageCooldown 0.5 the object can deal damage again 0.5 seconds after
        // this hit.
        if (damageCooldown > 0)
            StartCoroutine(DamageCooldown());
    }

    /// <summary>
    /// Does the same as ApplyDamage for a struck Rigidbody2D that has no contact data. It plays no
    /// effect or sound and passes a null point, normal and collision onward.
    /// </summary>
    internal void ApplyDamageMirror(Rigidbody2D other)
    {
        var health = other.gameObject.GetComponentInParent<IDamageable>();           // get the health interface from body

        if (health == null) return;

        if (shootedUnit != health.CurrentHealthUser() || noTarget)                                   // If shootUnit not equal with target from health controller
        {                                                       // or there is no spot unit at all
            health.SetDamageFrom(shootedUnit);                         // Setting damage numbers from the spot unit

            if (PhotonNetwork.IsConnected && PhotonNetwork.IsConnected && health.Alive())    // if it is a network game and the target is alive
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    var photonViewThis = health.ThisPhotonView();
                    
                    if (hdm != null)
                    {
                        var photonViewLocal = (shootedUnit == null) ? null : PhotonView.Get(shootedUnit.gameObject);
                        var localId = (photonViewLocal == null) ? (-2) : photonViewLocal.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, localId, photonViewThis.ViewID, effectsList.damage + extraDamage);
                    }

                    // get the index of the body that was hit
                    int bodyId;
                    
                    if(health.BodyRB().Length > 0)
                        bodyId = System.Array.IndexOf(health.BodyRB(), other);
                    else
                        bodyId = -1;

                    photonViewThis.RPC("TakeDamageNetwork", RpcTarget.All, effectsList.damage + extraDamage, null, null,
                            effectsList.deathForce, bodyId);
                }
            }
            else
            {
                OneMoreChance omc = new OneMoreChance();
                if (omc.GetOneMoreChanse(shootedUnit, health.CurrentHealthUser(), effectsList.damage + extraDamage, null, effectsList.deathForce, hdm, health))
                {
                    if (shootedUnit == null || shootedUnit != null && (shootedUnit.TargetHealth() > 0)) return;
                }

                if (CheckBody(other.gameObject) && hdm != null)
                    hdm.UpdateDamageAmount(shootedUnit, health.CurrentHealthUser(), effectsList.damage + extraDamage);

                health.TakeDamage(effectsList.damage + extraDamage, null, effectsList.deathForce);  // execute the take damage function
            }
        }

        canDamage = false;

        if (damageCooldown > 0)
            StartCoroutine(DamageCooldown());
    }

    /// <summary>
    /// Gets the effect from object pooler
    /// </summary>
    /// <param name="go"></param>
    /// <param name="other"></param>
    /// <param name="rotate"></param>
    /// <param name="flip"></param>
    /// <param name="makeChild"></param>
    /// <param name="atPosition"></param>
    internal void GetEffect(GameObject go, Collision2D other, bool rotate, bool flip, bool makeChild, bool atPosition)
    {
        // A null prefab leaves nothing to spawn.
        if (go != null)
        {
            GameObject eff = ObjectPooler.instance.GetPooledObject(go);

            // atPosition places the effect at this object instead of the contact point, and it
            // also skips rotation.
            if (!atPosition)
                eff.transform.position = other.GetContact(0).point;
            else
                eff.transform.position = transform.position;

            if (rotate && !atPosition)
            {
                var rt = eff.GetComponent<RotateTextureSheet>();
                
                if (!flip)
                {
                    // The effect's forward axis points along the contact normal, or against it
                    // when flip is set; a RotateTextureSheet gets the same normal.
                    eff.transform.forward = other.GetContact(0).normal;
                    if (rt != null) rt.normal = other.GetContact(0).normal;
                }
                else
                {
                    eff.transform.forward = -other.GetContact(0).normal;
                    
                    if (rt != null) rt.normal = -other.GetContact(0).normal;
                }
            }
            
            // Parenting makes the effect follow the struck object as it moves.
            if (makeChild && other != null) 
                eff.transform.parent = other.transform; //also will be deleted after ending of lifetime or disabling

            // Activated last, so the effect starts at its final position and orientation.
            eff.SetActive(true);
        }
    }

    internal bool CheckBody(GameObject go)
    {
        var bodylayer = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        // True only when the layer's bit is already in the mask. A mask of 8 with layer 3 gives 8
        // | 8 = 8, which is true; layer 4 gives 8 | 16 = 24, which is false.
        return bodylayer == (bodylayer | (1 << go.layer));
    }
    
    /// <summary>
    /// Both timers end when the object is disabled, and OnEnable sets canDamage to true again.
    /// </summary>
    IEnumerator DamageCooldown()
    {
        canDamage = false;
        yield return new WaitForSeconds(damageCooldown);
        canDamage = true;
    }
    
    IEnumerator StartDamageDelay()
    {
        canDamage = false;
        yield return new WaitForSeconds(startDamageDelay);
        canDamage = true;
    }
}
