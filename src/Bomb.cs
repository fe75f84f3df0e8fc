/*
 * Counts down after each enable, then spawns an impact effect at its own position and damages each
 * distinct damageable object inside the explosion circle on the chosen layers. Awake caches the
 * damage manager and Photon view. OnEnable starts the coroutine that waits timeBeforeTheExplosion,
 * calls GetEffect and then Explosion. Damage is applied locally when offline or when the hit
 * object is not alive; otherwise only the master client sends RPCs to all clients. After
 * explosionTime, DisableCollider turns the collider off and deactivates the object, which stops
 * coroutines until the next enable.
 */
using Photon.Pun;
using Ragdoll;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;
using System;
using System.Collections;
using System.Collections.Generic;
using Managers;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField]
    internal float timeBeforeTheExplosion;
    [SerializeField]
    internal float explosionTime;
    [SerializeField]
    internal ImpactEffectsList effectsList;
    [SerializeField]
    internal CircleCollider2D explosionCol;
    [SerializeField]
    internal LayerMask layerToExplode;

  

    /// <summary>
    /// May stay null when no HealthDamageManager is in the scene; the damage paths below check for
    /// that.
    /// </summary>
    private HealthDamageManager hdm;
    private GameObject effect;
    private RotateTextureSheet rotTex;
    private PhotonView photonView;

    private void Awake()
    {
        hdm = FindObjectOfType<HealthDamageManager>();
        photonView = PhotonView.Get(this);
    }

    private void OnEnable()
    {
        // Each enable starts a fresh countdown, and OnDisable stops it, so an object turned off
        // early does not explode in that cycle.
        StartCoroutine(ExplosionAfterTime());
        if(explosionCol != null)
        {
            // Off until Explosion turns it on; DisableCollider turns it off again.
            explosionCol.enabled = false;
        }
        effect = null;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ExplosionAfterTime()
    {
        yield return new WaitForSeconds(timeBeforeTheExplosion);

        // Passes atPosition true and no collision, so the effect is placed at the bomb and
        // GetEffect skips its contact-based rotation and parenting.
        GetEffect(effectsList.bodyImpact, null, effectsList.bodyImpactRotate, effectsList.flipBodyImpactEffect, effectsList.makeBodyChild, true);

        Explosion();
    }

    /// <summary>
    /// Takes go from ObjectPooler and activates it. With atPosition false it needs a non-null other
    /// with at least one contact, whose point places the effect; rotate then aims it along the
    /// contact normal, reversed when flip is set, and gives the same vector to any
    /// RotateTextureSheet. makeChild parents the effect only when other exists.
    /// </summary>
    private void GetEffect(GameObject go, Collision2D other, bool rotate, bool flip, bool makeChild, bool atPosition)
    {
        if (go != null)
        {
            effect = ObjectPooler.instance.GetPooledObject(go, new Vector3(), new Quaternion());

            if (!atPosition)
            {
                effect.transform.position = other.contacts[0].point;
            }
            else
            {
                effect.transform.position = transform.position;
            }

            if (rotate && !atPosition)
            {
                if (!flip)
                {
                    effect.transform.forward = other.contacts[0].normal;
                    rotTex = effect.GetComponent<RotateTextureSheet>();
                    if (rotTex != null)
                    {
                        rotTex.normal = other.contacts[0].normal;
                    }
                }
                else
                {
                    effect.transform.forward = -other.contacts[0].normal;
                    rotTex = effect.GetComponent<RotateTextureSheet>();
                    if (rotTex != null)
                    {
                        rotTex.normal = -other.contacts[0].normal;
                    }
                }
            }

            if (makeChild && other != null)
            {
                effect.transform.parent = other.transform;
            }

            effect.SetActive(true);
        }
    }

    private void Explosion()
    {
        explosionCol.enabled = true;
        List<IDamageable> influencedObj = new List<IDamageable>();

        // Uses the collider's position and radius but queries Physics2D directly on
        // layerToExplode, so hits come from this query rather than from the collider's own
        // contacts.
        Collider2D[] coll = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius, layerToExplode);
        foreach (Collider2D col in coll)
        {
            var damageScript = col.GetComponent<IDamageable>();
            // A ragdoll part may carry the collider while its parent holds IDamageable; only one
            // parent level is searched.
            if(damageScript == null && col.transform.parent != null)
            {
                damageScript = col.transform.parent.GetComponent<IDamageable>();
            }
            // Several colliders of one body resolve to the same IDamageable; the Contains check
            // limits damage to one hit per object per blast.
            if (damageScript != null && !influencedObj.Contains(damageScript))
            {
                influencedObj.Add(damageScript);
            }
        }

        for (int i = 0; i < influencedObj.Count; i++)
        {
            ApplyDamageByExplosion(influencedObj[i]);
        }

        // Invoked by name, so renaming DisableCollider stops this cleanup without a compile error.
        Invoke("DisableCollider", explosionTime);
    }

    void ApplyDamageByExplosion(IDamageable damageScript)
    {
        // targetHealth stays null in this method, so the check continues only when
        // CurrentHealthUser() returns something other than null.
        Target targetHealth = null;
        if(targetHealth != damageScript.CurrentHealthUser())
        {
            var enemyGO = (damageScript as MonoBehaviour).gameObject;

            // Local path: not connected, or connected while the object already reports not alive.
            if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageScript.Alive()))
            {
                OneMoreChance oneMoreChance = new OneMoreChance();
                if (oneMoreChance.GetOneMoreChanse(targetHealth, damageScript.CurrentHealthUser(), effectsList.damage, null, effectsList.deathForce, hdm, damageScript))
                {
                    // With targetHealth null this returns whenever GetOneMoreChanse returns true,
                    // skipping the damage below.
                    if (targetHealth == null || (targetHealth != null && targetHealth.TargetHealth() > 0))
                        return;
                }

                if (hdm != null)
                {
                    hdm.UpdateDamageAmount(targetHealth, damageScript.CurrentHealthUser(), effectsList.damage);
                }
                damageScript.TakeDamage(effectsList.damage, null, effectsList.deathForce);
            }
            else
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView damagedView = damageScript.ThisPhotonView();

                    if (hdm != null)
                    {
                        PhotonView targetView = targetHealth == null ? null : PhotonView.Get(targetHealth.gameObject);
                        // -2 is sent as the target view ID when there is no target view.
                        var targetId = targetView == null ? -2 : targetView.ViewID;

                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All,
                            targetId, damagedView.ViewID, effectsList.damage);
                    }

                    // Sent to all clients, so each copy of the damaged object receives the same
                    // damage and death force.
                    damagedView.RPC("TakeDamageNetwork", RpcTarget.All, effectsList.damage, null, null, effectsList.deathForce, -1);
                }
            }
        }
    }

    private void DisableCollider()
    {
        explosionCol.enabled = false;
        // Deactivating triggers OnDisable; enabling the object again restarts the countdown from
        // OnEnable.
        this.gameObject.SetActive(false);
    }
}
