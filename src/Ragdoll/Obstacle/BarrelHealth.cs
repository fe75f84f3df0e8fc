/*
 * A destructible barrel. Its death does not disappear at once: it schedules an explosion 0.75
 * seconds later. The explosion plays a pooled effect and a sound, triggers the animation, enables
 * the explosion collider and damages each distinct IDamageable inside its radius. The collider is
 * turned off after explosionTime, and the parent object is deactivated 0.3 seconds after that.
 * Offline damage goes through OneMoreChance, then the HealthDamageManager tally, then TakeDamage.
 * Online, only the master client sends damage RPCs.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Managers;
using Ragdoll.HealthSystem;

namespace Ragdoll.Obstacle
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Rigidbody2D))]
    class BarrelHealth : ObjectHealth
    {
        [Header("Explosion")]
        [SerializeField]
        private CircleCollider2D explosionCol;
        [SerializeField]
        private float explosionTime;
        [SerializeField]
        private float damage;
        [SerializeField]
        private Animator anim;

        private HealthDamageManager hdm;

        public override void AwakeVirtual()
        {
            // hdm may be null; damage still applies, but the tally is then skipped.
            hdm = FindObjectOfType<HealthDamageManager>();
            explosionCol.enabled = false;
        }

        /// <summary>
        /// Overrides the default death, so ObjectHealth.DeathObject's sound and immediate
        /// deactivation do not run for barrels.
        /// </summary>
        public override void DeathCustom()
        {
            // Invoke uses the method name as a string, so renaming Explosion breaks the call
            // without a compile error.
            Invoke("Explosion", 0.75f);
        }

        private void Explosion()
        {
            if (deathEffect != null)
            {
                GGManager.Log("BarrelHealth Explosion");

                if (!GGManager.isTest)
                {
                    GameObject effExplosion = ObjectPooler.instance.GetPooledObject(deathEffect.gameObject);
                    effExplosion.transform.position = transform.position;
                    effExplosion.SetActive(true);
                }
            }

            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.barrelExplosion);

            anim.SetTrigger("Explosion");

            explosionCol.enabled = true;

            List<IDamageable> hittedDamageableScripts = new List<IDamageable>();
            // Collect every damageable inside the explosion radius, each only once.

            var colliders = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius);
            foreach (Collider2D col in colliders)
            {
                IDamageable damageableScript = col.GetComponent<IDamageable>();
                bool isBodyRBColider = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << col.gameObject.layer));

                if (damageableScript == null && isBodyRBColider) //Parent chack
                    damageableScript = col.transform.parent.GetComponent<IDamageable>();

                // Many ragdoll limbs resolve to one parent, and Contains keeps that target from
                // being damaged more than once.
                if (damageableScript != null && !hittedDamageableScripts.Contains(damageableScript))
                {
                    hittedDamageableScripts.Add(damageableScript);
                }
            }

            for (int i = 0; i < hittedDamageableScripts.Count; i++)
            {
                ApplyDamage(hittedDamageableScripts[i]);
            }

            Invoke("DisableCollider", explosionTime);
        }

        private void ApplyDamage(IDamageable damageScript)
        {
            var go = ((MonoBehaviour)damageScript).gameObject;

            if (!PhotonNetwork.IsConnected || (!PhotonNetwork.IsConnected && !damageScript.Alive()))
            {
                bool isBodyRBColider = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << go.gameObject.layer));
                var chance = new Offers.OneMoreChance();
                // If OneMoreChance handles the hit, the method returns before any tally or damage.
                if (chance.GetOneMoreChanse(null, damageScript.CurrentHealthUser(), damage, null, 0f, hdm, damageScript))
                {
                    return;
                }

                if (isBodyRBColider && hdm != null)
                {
                    hdm.UpdateDamageAmount(null, damageScript.CurrentHealthUser(), damage);
                }

                damageScript.TakeDamage(damage, null, 0f);
            }
            else
            {
                // Other clients do nothing here. The master sends RPCs to all clients, so each
                // target is damaged once on every client.
                if (PhotonNetwork.IsMasterClient)
                {
                    var tPhoton = damageScript.ThisPhotonView();

                    bool isBodyRBColider = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << go.gameObject.layer));

                    if (isBodyRBColider && hdm != null)
                    {
                        int idLocal = -2;
                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, idLocal, tPhoton.ViewID, damage);
                    }

                    // Passing -1 as the body rigidbody index ties the hit to no specific limb.
                    tPhoton.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, 0f, -1);
                }

            }
        }

        private void DisableCollider()
        {
            explosionCol.enabled = false;

            Invoke("DisableGo", 0.3f);
        }

        private void DisableGo()
        {
            // The parent is deactivated, not just this object, so the barrel sits under a
            // container object.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
