using Ragdoll.HealthSystem;

namespace Managers
{
    /// <summary>
    /// One fighter's entry in HealthDamageManager.healthDict: its Health and the HUD bar showing it.
    /// </summary>
    internal struct HealthStruct
    {
        public HealthUI healthUI;
        public Health heathClass;
    }
}
