using Managers;
using Person;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.Offers
{
    /// <summary>
    /// Asked before an offline hit is applied. A hit that would kill the local player is held by
    /// CustomOffer, which shows the one-more-chance banner; the caller then drops the hit. While
    /// the banner is open every hit on the local player is dropped.
    /// </summary>
    internal class OneMoreChance
    {
        internal bool GetOneMoreChanse(Target attacker, Target victim, float damage, Collision2D col, float deathForce, HealthDamageManager hdm, IDamageable target)
        {
            CustomOffer offer = CustomOffer.instance;

            if (offer == null || victim == null || victim.gameObject != Player.LocalPlayerInstance)
                return false;

            if (offer.IsOneMoreChance())
                return true;

            // Only a killing hit from a living or missing attacker is held.
            if (victim.TargetHealth() <= 0f || victim.TargetHealth() - damage > 0f)
                return false;

            if (attacker != null && attacker.TargetHealth() <= 0f)
                return false;

            return offer.HoldHit(attacker, victim, damage, col, deathForce, hdm, target);
        }
    }
}
