/*
 * A shield that damages bodies touching its capsule trigger. ActivateShield sets damage and reach
 * from the data plus the upgrade, and resizes the capsule. It then runs the base activation and
 * builds a mask of the host's layer. OnTriggerEnter2D skips colliders on that layer, trigger
 * colliders, parented limbs and colliders without a rigidbody. For the rest it finds a Health in
 * the parents and damages it: directly offline, or by RPC online.
 */
using System;
using UnityEngine;
using Photon.Pun;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;

namespace Ragdoll.HealthSystem
{
    class SpinesShield : Shield
    {
        private float damage;
        private LayerMask mask;
        [SerializeField]
        private CapsuleCollider2D capsule;
        private float distance;

        private void OnValidate()
        {
            capsule = GetComponent<CapsuleCollider2D>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // The mask holds only the host's layer. With a parent on layer 9 the mask is 512, and
            // a collider on layer 9 leaves 512 | 512 unchanged, so it is skipped.
            if (mask != (mask | (1 << other.gameObject.layer) )) //Part of collision layers checking
            {
                if (!other.isTrigger)
                {
                    if (other.transform.parent == null) //Only people without parent
                        {
                            if (other.attachedRigidbody != null)
                            {
                                // The Health lookup may find nothing; Attack returns silently on
                                // null.
                                var health = other.gameObject.GetComponentInParent<Health>();
                                Attack(health, other);
                            }
                        }

                }
            }
        }

        private void Attack(Health target, Collider2D other)
        {
            if (target != null)
            {
                // Rotating about -forward mirrors the heading angle. A target straight above
                // (Atan2 gives 90°) yields a -90° turn about z.
                charHit.effect.transform.rotation = InverseRotationToTarget(other);
                PlayCharHit();
                if (!PhotonNetwork.IsConnected)
                {
                    target.TakeDamage(damage, null, 0f);
                }
                else
                {
                    var tPhoton = target.ThisPhotonView();
                    // This is the index of the hit rigidbody in the target's BodyRB array. It is
                    // -1 when the array is empty or the rigidbody is not in it.
                    var newBodyRBIndex = target.BodyRB().Length != 0 ? Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>()) : -1;
                    // The RPC goes to all clients, with null hit point and normal.
                    tPhoton.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, 0f, newBodyRBIndex);
                }
            }
        }

        /// <summary>
        /// Points from this shield to the other collider.
        /// </summary>
        private Vector3 Heading(Collider2D other)
        {
            return other.transform.position - transform.position;
        }

        private float Distance(Vector3 heading)
        {
            return heading.magnitude;
        }

        private Vector3 Direction(Collider2D other)
        {
            return Heading(other) / Distance(Heading(other));
        }

        private Quaternion RotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        }

        private Quaternion InverseRotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, -Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            damage = data.SpinesShield.damage + upgradeData.Damage;
            // The previous distance is taken off before the new one is added, so repeated
            // activations don't grow the capsule. For example, a 2x3 capsule with an old distance
            // of 0.5 becomes 1.5x2.5, and a new distance of 0.8 makes it 2.3x3.3.
            capsule.size = new Vector2(capsule.size.x - distance, capsule.size.y - distance);
            distance = data.SpinesShield.distance + upgradeData.Distance;
            capsule.size = new Vector2(capsule.size.x + distance, capsule.size.y + distance);
            base.ActivateShield(data, upgradeData, health, workTime);
            // The mask is rebuilt on each activation, after the base has activated the object.
            mask = new LayerMask();
            if (transform.parent != null)
            {
                mask |= 1 << transform.parent.gameObject.layer;
            }
        }
    }
}
