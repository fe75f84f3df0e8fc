/*
 * Explosive collision controller. On enable it resets its state and, with grenadeBodyTime, starts
 * a fuse. A collision (with a body only in grenade mode, with anything otherwise) or the fuse
 * calls Explosion. Explosion collects each distinct IDamageable inside the explosion circle and
 * damages it, either locally or through master-client RPCs. It then freezes the rigidbody and
 * switches the explosion collider off after explosionTime. The exploded flag, reset on enable and
 * checked before every call to Explosion, limits each activation to one explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;

public class ExplosionCon : CollisionEffectsController
{
    [Header("Explosion")]
    public bool grenadeBodyTime;
    public bool explodeAllBodies;
    public float timeToExplosion;
    public CircleCollider2D explosionCol;
    public float explosionTime;
    private bool exploded;

    public override void EnableVirtual()
    {
        // Undoes the FreezeAll that StopRB applied during a previous activation of this pooled
        // object.
        rb.constraints = RigidbodyConstraints2D.None;

        // Points the base class's explosionCon reference at this instance.
        explosionCon = this;

        exploded = false;

        if (explosionCol != null)
        {
            // The collider stays off until Explosion. CrabController reads its enabled state to
            // tell whether an explosion is in progress.
            explosionCol.enabled = false;
        }

        if (grenadeBodyTime)
        { 
            StartCoroutine(ExplosionAfterTime()); 
        }
    }

    public override void CollisionVirtual(Collision2D other)
    {
        if (!canDamage)
        {
            return;
        }

        // Grenade mode explodes only on body contact, and stops the fuse coroutine first so it
        // can't fire later.
        if (grenadeBodyTime)
        {
            if (CheckBody(other.gameObject) && !exploded)
            {
                StopAllCoroutines();

                BodyEffectAudio(other);

                Explosion();
            }
        }
        else
        {
            if (!exploded)
            {
                SelectAudioEffect(other);

                Explosion();
            }
        }
    }

    public override void PlayWithDelayMethod()
    {
        base.PlayWithDelayMethod();
    }

    void Explosion()
    {
        exploded = true;

        // The collider's radius field and position define the damage circle used by
        // OverlapCircleAll.
        explosionCol.enabled = true;

        List<IDamageable> damagables = new List<IDamageable>();
        Collider2D[] cols = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius);

        // Bomb traps also run the base class's delayed playback.
        if (effectsList.damagebleType == DamagebleType.Traps && effectsList.trapsType == TrapsType.Bomb)
        {
            PlayWithDelayMethod();
        }

        foreach (Collider2D col in cols)
        {
            var damageScript = col.GetComponent<IDamageable>();

            // A body-part collider without its own IDamageable falls back to its parent's, so
            // several limbs map to one script.
            if (damageScript == null && CheckBody(col.gameObject) && col.transform.parent != null)
            {
                damageScript = col.transform.parent.GetComponent<IDamageable>();
            }

            // Contains deduplicates targets, so each one is damaged once. Five overlapping limbs
            // of one ragdoll give one entry.
            if (damageScript != null && !damagables.Contains(damageScript))
            {
                damagables.Add(damageScript);
            }
        }

        for (int i = 0; i < damagables.Count; i++)
        {
            ApplyDamageByExplosion(damagables[i]);
        }

        StopRB();

        // DisableCollider runs explosionTime seconds later.
        Invoke("DisableCollider", explosionTime);
    }

    void ApplyDamageByExplosion(IDamageable damageScript)
    {
        // The shooter's own unit is spared unless explodeAllBodies or noTarget is set.
        if (shootedUnit != damageScript.CurrentHealthUser() || explodeAllBodies || noTarget)
        {
            damageScript.SetDamageFrom(shootedUnit);

            var go = (damageScript as MonoBehaviour).gameObject;

            // Offline, or online for a target that is no longer alive, damage is applied directly
            // here. A living networked target is damaged only by the master client, through RPCs.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageScript.Alive()))
            {
                bool isBody = CheckBody(go.gameObject);

                // Special case for "One More Chanse" ability.
                if ((new OneMoreChance()).GetOneMoreChanse(
                    shootedUnit,
                    damageScript.CurrentHealthUser(),
                    effectsList.damage + extraDamage,
                    null,
                    effectsList.deathForce,
                    hdm,
                    damageScript))
                    {
                        // When OneMoreChance handles the hit, damage stops here if there is no
                        // shooter or the shooter still has health. Otherwise normal damage
                        // continues.
                        if (!(shootedUnit != null) || (shootedUnit&&shootedUnit.TargetHealth()>0))
                        {
                            return;
                        }
                    }

                // The damage amount is recorded only for body targets and only when a damage
                // manager is set.
                if (isBody && hdm != null)
                {
                    hdm.UpdateDamageAmount(shootedUnit, damageScript.CurrentHealthUser(), effectsList.damage + extraDamage);
                }

                damageScript.TakeDamage(effectsList.damage + extraDamage, null, 
                    effectsList.deathForce);
            }
            else
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    var targetPhotonView = damageScript.ThisPhotonView();

                    if (CheckBody(go.gameObject) && hdm != null)
                    {
                        var shooterPhotonView = (shootedUnit == null) ? null : PhotonView.Get(shootedUnit.gameObject);
                        // The shooter's view id is sent, or -2 when there is no shooter.
                        var updateId = (shooterPhotonView == null) ? -2 : shooterPhotonView.ViewID;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, updateId, targetPhotonView.ViewID, effectsList.damage + extraDamage);
                    }

                    // Sent to all clients so each one applies the same damage to the target view.
                    targetPhotonView.RPC("TakeDamageNetwork", RpcTarget.All, effectsList.damage + extraDamage,
                        null, null, effectsList.deathForce, -1);
                }
            }
        }
    }

    IEnumerator ExplosionAfterTime()
    {
        // The fuse lasts timeToExplosion plus lifeTimeMod. For example, 3 + 0.5 explodes after 3.5
        // s.
        yield return new WaitForSeconds(timeToExplosion + lifeTimeMod);
        ExplosionWithEffect();
    }

    /// <summary>
    /// Also called by CrabController. It does nothing if this activation has already exploded;
    /// otherwise it plays the body-impact effect and sound before exploding.
    /// </summary>
    internal void ExplosionWithEffect()
    {
        if (exploded) { return; }

        GetEffect(effectsList.bodyImpact, null, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, true);

        if (audioData != null)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(audioData.bodyImpactAudio);
        }

        Explosion();
    }

    void DisableCollider()
    {
        explosionCol.enabled = false;

        // Grenades deactivate once the collider closes. Other explosives stay active.
        if (grenadeBodyTime)
        {
            gameObject.SetActive(false);
        }
    }

    void StopRB()
    {
        // Freezing holds the projectile where it exploded until EnableVirtual unfreezes it.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
    }
}
