/*
 * A shield variant that shocks bodies entering its trigger. It turns an offset holder toward the
 * body, plays the attack, and pushes the body's rigidbody away. It then deals damage, either
 * locally or through the TakeDamageNetwork RPC. ActivateShield must run first, since it sets the
 * force, the damage and a mask holding the parent's layer. The attacker coroutine handle limits
 * attacks to one per 0.1 seconds.
 */
using UnityEngine;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;
using Photon.Pun;

namespace Ragdoll.HealthSystem
{
    public class LightningShield : Shield
    {        
        [SerializeField]
        GameObject attackOffsetHolder;

        float force;
        float damage;
        LayerMask mask;

        Coroutine attacker;

        /// <summary>
        /// Drops any attack gate left from before the object was disabled, so the first contact
        /// after enabling can attack.
        /// </summary>
        private void OnEnable()
        {
            if (attacker != null)
            {
                StopCoroutine(attacker);
                attacker = null;
            }
        }

        //Kolla så inte kollas om personen är vilket lagskiktet objektets tillhör
        private void OnTriggerEnter2D(Collider2D other)
        {
            // The first test passes only when the collider's layer is not in mask, so bodies on
            // the parent's own layer are skipped. A hit also needs a non-trigger collider that has
            // a parent and an attached rigidbody.
            if (mask != (mask | (1 << other.gameObject.layer)) && !other.isTrigger && other.transform.parent != null && other.attachedRigidbody != null)
            {
                Health hp = other.gameObject.GetComponentInParent<Health>();
                if (hp != hostHealth)
                {
                    Attack(hp, other);
                }
            }
        }

        void Attack(Health target, Collider2D other)
        {
            if (attacker == null)
            {
                // StartCoroutine runs AttackMethod before it returns, so that method's attacker =
                // null happens first; this assignment then holds the gate through the 0.1 second
                // wait.
                attacker = StartCoroutine(AttackRoutine(target, other));
            }
        }

        System.Collections.IEnumerator AttackRoutine(Health target, Collider2D other)
        {
            AttackMethod(target, other);
            yield return new WaitForSeconds(0.1f);
            attacker = null;
        }

        void AttackMethod(Health target, Collider2D other)
        {
            if (target != null)
            {
                attackOffsetHolder.transform.localRotation = RotationToTarget(other);
                PlayAttack();

                other.attachedRigidbody.AddForce(Direction(other) * force);

                if (!PhotonNetwork.IsConnected)
                {
                    target.TakeDamage(damage, null, force);
                }
                else
                {
                    PhotonView photonView = target.ThisPhotonView();
                    // Index of the struck rigidbody in the target's BodyRB, or -1 when the array
                    // is empty or does not contain it.
                    int bodyRBIndex = target.BodyRB().Length > 0 ? System.Array.IndexOf(target.BodyRB(), other.GetComponent<Rigidbody2D>()) : -1;
                    photonView.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, force, bodyRBIndex);
                }
            }
            attacker = null;
        }

        Vector3 Heading(Collider2D other)
        {
            return other.transform.position - transform.position;
        }

        float Distance(Vector3 heading)
        {
            return heading.magnitude;
        }

        Vector3 Direction(Collider2D other)
        {
            return Heading(other) / Distance(Heading(other));
        }

        Quaternion RotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            force = data.LightningShield.force;
            // Damage adds the upgrade bonus, while force comes from the boost data alone.
            damage = data.LightningShield.damage + upgradeData.Damage;
            

            base.ActivateShield(data, upgradeData, health, workTime);

            // The mask is rebuilt after base setup and holds only the parent's layer; with no
            // parent it stays empty and no layer is skipped.
            this.mask = new LayerMask();
            if (transform.parent != null)
            {
                this.mask |= 1 << transform.parent.gameObject.layer;
            }
        }
    }
}
