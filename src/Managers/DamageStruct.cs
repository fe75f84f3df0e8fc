using Ragdoll.Targets;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// One fighter's entry in HealthDamageManager.damageAmount: the damage it dealt, the last
    /// fighter that hit it and the coroutine that forgets that fighter.
    /// </summary>
    internal struct DamageStruct
    {
        public float damageDealt;
        public Target lastPlayerHit;
        public Coroutine lastHitRoutine;
    }
}
