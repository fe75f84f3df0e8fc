/*
 * A shield variant that turns bullets back. It acts when a colliding object on one of the masked
 * bullet layers carries a CollisionEffectsController. It then calls ApplyDamageMirror with the
 * host's rigidbody and makes this shield's owner the bullet's shootedUnit. It also moves the
 * bullet onto the host side's bullet layer and plays the attack effect. ActivateShield must run
 * first to fill mask, hashedHealth and rb. The new layer is the one bullet layer the mask leaves
 * out, so a reflected bullet does not set this shield off again.
 */
using UnityEngine;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;

namespace Ragdoll.HealthSystem
{
    public class MirrorShield : Shield
    {
        LayerMask mask;

        float force;
        float reflection;
        Rigidbody2D rb;
        Health hashedHealth;

        private void OnCollisionEnter2D(Collision2D other)
        {
            // True only when the collider's layer bit is already set in mask.
            if (mask == (mask | (1 << other.gameObject.layer)))
            {
                if (other.rigidbody != null)
                {
                    CollisionEffectsController col = other.gameObject.GetComponent<CollisionEffectsController>();
                    if (col != null)
                    {
                        Attack(other, col);
                    }
                }
            }
        }

        void Attack(Collision2D target, CollisionEffectsController bullet)
        {
            if (target != null)
            {
                bullet.ApplyDamageMirror(rb);
                bullet.shootedUnit = hashedHealth.CurrentHealthUser();
                ChangeLayer(bullet.gameObject);
                PlayAttack();
            }
        }

        /// <summary>
        /// Maps the parent's body layer to the bullet layer of the same side, for example bodyLayer
        /// to playerBulletLayer; a parent on any other layer leaves the bullet's layer unchanged.
        /// </summary>
        void ChangeLayer(GameObject go)
        {
            if (transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            }
            else if (transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
            }
            else if (transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
            }
            else if (transform.parent.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
            {
                go.layer = GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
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

        /// <summary>
        /// Angle of the heading in degrees around the Z axis; a target straight above gives
        /// Atan2(1, 0), which is 90 degrees.
        /// </summary>
        Quaternion RotationToTarget(Collider2D other)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(Heading(other).y, Heading(other).x) * Mathf.Rad2Deg, Vector3.forward);
        }

        internal override void ActivateShield(BoostData data, ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            force = data.MirrorShield.force;
            // reflection adds the upgrade's Reflect bonus to the boost value.
            reflection = data.MirrorShield.reflection + upgradeData.Reflect;
            
            base.ActivateShield(data, upgradeData, health, workTime);

            this.mask = new LayerMask();
            this.hashedHealth = health;
            // GetComponentInParent checks this object itself before its parents.
            rb = base.gameObject.GetComponentInParent<Rigidbody2D>();

            // Each body layer gets the three bullet layers other than its own. An enemyBodyLayer
            // host reflects playerBulletLayer, secondPlayerBulletLayer and secondEnemyBulletLayer,
            // but not enemyBulletLayer. A host on none of the four body layers keeps an empty mask
            // and reflects nothing. This reads the Health object's layer, while ChangeLayer reads
            // the shield's parent.
            if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.enemyBodyLayer)
            {
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer)
            {
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondBodyLayer)
            {
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondEnemyBulletLayer;
            }
            else if (health.gameObject.layer == GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer)
            {
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.enemyBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.secondPlayerBulletLayer;
                this.mask.value |= 1 << GlobalController.instance.gameSettings.layerMask.playerBulletLayer;
            }
        }
    }
}
