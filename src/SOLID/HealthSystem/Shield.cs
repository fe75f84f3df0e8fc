/*
 * A health component implementing IDefensible, with a defence pool and an absorb percentage. While
 * Defence is positive, TakeDamage takes Absorb percent of the damage out of Defence and cuts the
 * damage by the same amount. The remaining damage is then subtracted from Health if Health is
 * positive. The network damage method has an empty body, and the photon view accessor returns
 * null.
 */
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;

namespace SOLID.HealthSystem
{
    class Shield : MonoBehaviour, IDefensible
    {
        bool alive;

        Rigidbody2D[] bodyParts;

        [SerializeField]
        Target currentHealthUser;

        Target damageFrom;

        public float Defence { get; set; }

        public float Absorb { get; set; }

        public float Health { get; set; }

        public bool Alive()
        {
            return Health > 0;
        }

        public Rigidbody2D[] BodyRB()
        {
            return bodyParts;
        }

        public Target CurrentHealthUser()
        {
            return currentHealthUser;
        }

        public Target DamageFrom()
        {
            return damageFrom;
        }

        public void ModifyDefence(float amount)
        {
            Defence += amount;
        }

        public void ModifyHealth(float amount)
        {
            Health += amount;
        }

        public void SetDamageFrom(Target target)
        {
            damageFrom = target;
        }

        public void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            if (Defence > 0)
            {
                // Example: with Absorb 30 and damage 50, Defence drops by 15 and Health by the
                // remaining 35. Defence is not clamped and can end below zero.
                ModifyDefence(-damageTaken * Absorb / 100);
                damageTaken -= (damageTaken * Absorb / 100);
            }

            if (Health > 0)
            {
                // Health is not clamped: 10 health hit for 35 ends at -25, and Alive then reports
                // false.
                ModifyHealth(-damageTaken);
            }
        }

        public void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
        }

        public PhotonView ThisPhotonView()
        {
            return null;
        }
    }
}
