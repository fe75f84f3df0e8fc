/*
 * Applies the Witcher special's health bonus and shield to a Health, when present and a
 * GlobalController exists. It returns a multiplier of 1 on every path.
 */
using Ragdoll.HealthSystem;
using UnityEngine;

namespace Ragdoll.Boosts
{
    class WitcherBonusMultiplicator
    {
        internal float HeraltBonus(Health health)
        {
            if (health != null && health.specials != null && health.specials.specialType == SpecialType.Witcher)
            {
                if (GlobalController.instance != null)
                {
                    health.AddHealth(GlobalController.instance.gameSettings.specials.witcherHealthBonus);

                    health.specials.WitcherShield();
                }
            }

            return 1f;
        }
    }
}
