namespace Ragdoll.Upgrades
{
    /// <summary>
    /// Health.SetupShield maps them to the basic, mirror, lightning and spines shields.
    /// Assets store the int, so new values go at the end.
    /// </summary>
    public enum ShieldType { An, 反弹, 冲击, 荆棘 }

    /// <summary>
    /// Anti-gravity, jetpack and first aid kit.
    /// </summary>
    public enum BonusType { 反重力, 喷气背包, 急救包 }

    public enum WeaponUpgradeField { distance, rate, damage, spread, extraShot, bulletLifeTime, cooldown, extraBurst, crabSpeed }

    public enum ShieldUpgradeField { resistance, hp, damage, distance, reflect }

    public enum BonusUpgradeField { hp, time, bulletHp }
}
