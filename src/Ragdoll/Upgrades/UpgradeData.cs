/*
 * Holds the upgrade state of one weapon, shield or bonus as float stats plus a level and a current
 * tier, kept by Unity serialization through SerializeField and by Json.NET through JsonProperty on
 * the backing fields. The public properties are JsonIgnore, so each stat is written to JSON once
 * under its field name. In each class, AddValue, GetValue and SetValue map a field enum member to
 * one stat, and ClearAll zeroes everything except the type. CanUpgradeField reads three tier end
 * values from GlobalController.instance and allows an upgrade unless the stat already equals the
 * cumulative cap of the current tier. UpgradesList groups all three kinds in lists for saving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// Weapon stats selected by WeaponUpgradeField; only WeaponUpgradeData defines + to merge two
    /// stat sets.
    /// </summary>
    [Serializable]
    public class WeaponUpgradeData
    {
        /// <summary>
        /// Keys the GetTierEndValue lookups in CanUpgradeField, so a wrong type reads another
        /// weapon's tier caps.
        /// </summary>
        [JsonProperty] public WeaponType type;
        /// <summary>
        /// These stat fields are private but carry both attributes, so Unity and Json.NET each
        /// store them even though callers reach them only through the properties or the field-enum
        /// methods.
        /// </summary>
        [JsonProperty][SerializeField] private float damage;
        [JsonProperty][SerializeField] private float spread;
        [JsonProperty][SerializeField] private float rate;
        [JsonProperty][SerializeField] private float distance;
        [JsonProperty][SerializeField] private float extraShot;
        [JsonProperty][SerializeField] private float bulletLifeTime;
        [JsonProperty][SerializeField] private float cooldown;
        [JsonProperty][SerializeField] private float extraBurst;
        [JsonProperty][SerializeField] private float crabSpeed;

        /// <summary>
        /// Without SerializeField these internal fields are not stored by Unity, so level and
        /// currentTier persist only through JSON; CheckValue treats currentTier 0, 1 and anything
        /// else as three distinct cap levels.
        /// </summary>
        [JsonProperty] internal int level;
        [JsonProperty] internal int currentTier;

        /// <summary>
        /// JsonIgnore keeps the property from being written as a second copy of the damage field.
        /// </summary>
        [JsonIgnore]
        public float Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        [JsonIgnore]
        public float Spread
        {
            get { return spread; }
            set { spread = value; }
        }

        [JsonIgnore]
        public float Rate
        {
            get { return rate; }
            set { rate = value; }
        }

        [JsonIgnore]
        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        [JsonIgnore]
        public float ExtraShot
        {
            get { return extraShot; }
            set { extraShot = value; }
        }

        [JsonIgnore]
        public float BulletLifeTime
        {
            get { return bulletLifeTime; }
            set { bulletLifeTime = value; }
        }

        [JsonIgnore]
        public float Cooldown
        {
            get { return cooldown; }
            set { cooldown = value; }
        }

        [JsonIgnore]
        public float ExtraBurst
        {
            get { return extraBurst; }
            set { extraBurst = value; }
        }

        [JsonIgnore]
        public float CrabSpeed
        {
            get { return crabSpeed; }
            set { crabSpeed = value; }
        }

        #region OPERATORS

        /// <summary>
        /// Sums every stat pairwise into a new instance and leaves both operands unchanged; type,
        /// level and currentTier come from x only, so the left operand decides identity and
        /// progress, for example x.damage 10 plus y.damage 2.5 gives 12.5 at x's level.
        /// </summary>
        public static WeaponUpgradeData operator +(WeaponUpgradeData x, WeaponUpgradeData y)
        {
            return new WeaponUpgradeData(x.damage + y.damage, x.distance + y.distance, x.rate + y.rate, x.spread + y.spread)
            {
                type = x.type, level = x.level, currentTier = x.currentTier,
                extraShot = x.extraShot + y.extraShot, bulletLifeTime = x.bulletLifeTime + y.bulletLifeTime, cooldown = x.cooldown + y.cooldown,
                extraBurst = x.extraBurst + y.extraBurst, crabSpeed = x.crabSpeed + y.crabSpeed
            };
        }

        #endregion

        //get set values
        #region ACCESORS
        internal void AddValue(WeaponUpgradeField field, float value)
        {
            // A field that matches no branch leaves every stat unchanged; the value may be
            // negative to lower a stat.
            if (field == WeaponUpgradeField.distance)
            {
                distance = distance + value;
            }
            else if (field == WeaponUpgradeField.rate)
            {
                rate = rate + value;
            }
            else if (field == WeaponUpgradeField.damage)
            {
                damage = damage + value;
            }
            else if (field == WeaponUpgradeField.spread)
            {
                spread = spread + value;
            }
            else if (field == WeaponUpgradeField.extraShot)
            {
                extraShot = extraShot + value;
            }
            else if (field == WeaponUpgradeField.bulletLifeTime)
            {
                bulletLifeTime = bulletLifeTime + value;
            }
            else if (field == WeaponUpgradeField.cooldown)
            {
                cooldown = cooldown + value;
            }
            else if (field == WeaponUpgradeField.extraBurst)
            {
                extraBurst = extraBurst + value;
            }
            else if (field == WeaponUpgradeField.crabSpeed)
            {
                crabSpeed = crabSpeed + value;
            }
        }

        /// <summary>
        /// Returns the stat selected by field, or 0 when the enum member matches no branch.
        /// </summary>
        internal float GetValue(WeaponUpgradeField field)
        {
            if (field == WeaponUpgradeField.distance)
            {
                return distance;
            }
            else if (field == WeaponUpgradeField.rate)
            {
                return rate;
            }
            else if (field == WeaponUpgradeField.damage)
            {
                return damage;
            }
            else if (field == WeaponUpgradeField.spread)
            {
                return spread;
            }
            else if (field == WeaponUpgradeField.extraShot)
            {
                return extraShot;
            }
            else if (field == WeaponUpgradeField.bulletLifeTime)
            {
                return bulletLifeTime;
            }
            else if (field == WeaponUpgradeField.cooldown)
            {
                return cooldown;
            }
            else if (field == WeaponUpgradeField.extraBurst)
            {
                return extraBurst;
            }
            else if (field == WeaponUpgradeField.crabSpeed)
            {
                return crabSpeed;
            }

            // This 0 cannot be told apart from a stat that really holds 0.
            return 0;
        }

        /// <summary>
        /// Overwrites one stat without touching level or currentTier; an unmatched field is
        /// ignored.
        /// </summary>
        internal void SetValue(WeaponUpgradeField field, float value)
        {
            if (field == WeaponUpgradeField.distance)
            {
                distance = value;
            }
            else if (field == WeaponUpgradeField.rate)
            {
                rate = value;
            }
            else if (field == WeaponUpgradeField.damage)
            {
                damage = value;
            }
            else if (field == WeaponUpgradeField.spread)
            {
                spread = value;
            }
            else if (field == WeaponUpgradeField.extraShot)
            {
                extraShot = value;
            }
            else if (field == WeaponUpgradeField.bulletLifeTime)
            {
                bulletLifeTime = value;
            }
            else if (field == WeaponUpgradeField.cooldown)
            {
                cooldown = value;
            }
            else if (field == WeaponUpgradeField.extraBurst)
            {
                extraBurst = value;
            }
            else if (field == WeaponUpgradeField.crabSpeed)
            {
                crabSpeed = value;
            }
        }

        /// <summary>
        /// Resets all stats, tier and level to zero but keeps type, so the entry still points at
        /// the same weapon's tier settings afterwards.
        /// </summary>
        internal void ClearAll()
        {
            distance = 0;
            rate = 0;
            damage = 0;
            spread = 0;
            extraShot = 0;
            bulletLifeTime = 0;
            cooldown = 0;
            extraBurst = 0;
            crabSpeed = 0;

            currentTier = 0;
            level = 0;
        }

        internal bool CanUpgradeField(WeaponUpgradeField field)
        {
            // All three tier end values are read before the field is checked, so
            // GlobalController.instance and its gameSettings must already be set even when the
            // field matches nothing.
            float tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            float tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            float tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);

            if (field == WeaponUpgradeField.distance)
                return CheckValue(distance, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.rate)
                return CheckValue(rate, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.damage)
                return CheckValue(damage, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.spread)
                return CheckValue(spread, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.extraShot)
                return CheckValue(extraShot, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.bulletLifeTime)
                return CheckValue(bulletLifeTime, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.cooldown)
                return CheckValue(cooldown, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.extraBurst)
                return CheckValue(extraBurst, tier1, tier2, tier3);
            else if (field == WeaponUpgradeField.crabSpeed)
                return CheckValue(crabSpeed, tier1, tier2, tier3);

            // An unmatched field reports that no upgrade is possible.
            return false;
        }

        /// <summary>
        /// Compares the stat's magnitude with the cumulative cap for currentTier and returns false
        /// only when they are equal within 0.0001; any other value returns true, including one past
        /// the cap. Example: tier ends 5, 3 and 2 with currentTier 1 give a cap of 8, so a stat of
        /// 8.00005 or -8 returns false and 6 returns true.
        /// </summary>
        private bool CheckValue(float leftSide, float tier1, float tier2, float tier3)
        {
            //CHECK IF EQUAL
            if (currentTier == 0)
            {
                // Absolute values let a stat stored as negative match a cap of the same magnitude;
                // the tolerance absorbs rounding from float increments summed by AddValue.
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs(tier1)) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else if (currentTier == 1)
            {
                // Tier 1 caps at the sum of the first two tier end values.
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2))) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else
            {
                // Every currentTier other than 0 or 1, including negatives, uses the sum of all
                // three tiers.
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2 + tier3))) <= 0.0001f) // equal
                    return false;

                else
                    return true;
            }
        }

        #endregion

        /// <summary>
        /// The only constructor sets four stats and leaves extraShot, bulletLifeTime, cooldown,
        /// extraBurst, crabSpeed, level and currentTier at 0; the + operator relies on this and
        /// fills the rest in its initializer.
        /// </summary>
        public WeaponUpgradeData(float damage, float distance, float rate, float spread)
        {
            this.damage = damage;
            this.distance = distance;
            this.rate = rate;
            this.spread = spread;
        }
    }

    /// <summary>
    /// Shield stats selected by ShieldUpgradeField, using the same tier-cap rules as the weapon
    /// data but with no + operator.
    /// </summary>
    [Serializable]
    public class ShieldUpgradeData
    {
        /// <summary>
        /// Passed with the field to GetTierEndValue, so it selects which shield's caps
        /// CanUpgradeField checks.
        /// </summary>
        [JsonProperty] public ShieldType type;
        [JsonProperty] [SerializeField] private float resistance;
        [JsonProperty] [SerializeField] private float hp;
        [JsonProperty] [SerializeField] private float damage;
        [JsonProperty] [SerializeField] private float distance;
        [JsonProperty] [SerializeField] private float reflect;

        /// <summary>
        /// Unlike the other level fields, this one also has SerializeField, so Unity stores the
        /// shield level as well as JSON.
        /// </summary>
        [JsonProperty] [SerializeField] internal int level;
        [JsonProperty] internal int currentTier;

        /// <summary>
        /// The properties are JsonIgnore so only the private backing fields appear in the saved
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public float Resistance
        {
            get { return resistance; }
            set { resistance = value; }
        }

        [JsonIgnore]
        public float Hp
        {
            get { return hp; }
            set { hp = value; }
        }

        [JsonIgnore]
        public float Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        [JsonIgnore]
        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        [JsonIgnore]
        public float Reflect
        {
            get { return reflect; }
            set { reflect = value; }
        }

        //get set values
        #region ACCESORS
        internal void AddValue(ShieldUpgradeField field, float value)
        {
            // Adds value to the selected stat; an unmatched field changes nothing.
            if (field == ShieldUpgradeField.resistance)
            {
                resistance = resistance + value;
            }
            else if (field == ShieldUpgradeField.hp)
            {
                hp = hp + value;
            }
            else if (field == ShieldUpgradeField.damage)
            {
                damage = damage + value;
            }
            else if (field == ShieldUpgradeField.distance)
            {
                distance = distance + value;
            }
            else if (field == ShieldUpgradeField.reflect)
            {
                reflect = reflect + value;
            }
        }

        /// <summary>
        /// Reads the selected stat by enum member.
        /// </summary>
        internal float GetValue(ShieldUpgradeField field)
        {
            if (field == ShieldUpgradeField.resistance)
            {
                return resistance;
            }
            else if (field == ShieldUpgradeField.hp)
            {
                return hp;
            }
            else if (field == ShieldUpgradeField.damage)
            {
                return damage;
            }
            else if (field == ShieldUpgradeField.distance)
            {
                return distance;
            }
            else if (field == ShieldUpgradeField.reflect)
            {
                return reflect;
            }

            // The fallback 0 looks the same as a stat that really holds 0.
            return 0;
        }

        /// <summary>
        /// Replaces the selected stat outright, leaving level and tier as they were.
        /// </summary>
        internal void SetValue(ShieldUpgradeField field, float value)
        {
            if (field == ShieldUpgradeField.resistance)
            {
                resistance = value;
            }
            else if (field == ShieldUpgradeField.hp)
            {
                hp = value;
            }
            else if (field == ShieldUpgradeField.damage)
            {
                damage = value;
            }
            else if (field == ShieldUpgradeField.distance)
            {
                distance = value;
            }
            else if (field == ShieldUpgradeField.reflect)
            {
                reflect = value;
            }
        }

        /// <summary>
        /// Zeroes stats, level and currentTier; type stays so the tier lookups still target the
        /// same shield.
        /// </summary>
        internal void ClearAll()
        {
            resistance = 0;
            hp = 0;
            currentTier = 0;
            damage = 0;
            distance = 0;
            reflect = 0;
            level = 0;
        }

        internal bool CanUpgradeField(ShieldUpgradeField field)
        {
            // Reads the three tier end values for this shield type and field before branching, so
            // the global settings must be loaded first.
            float tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            float tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            float tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);

            if (field == ShieldUpgradeField.resistance)
                return CheckValue(resistance, tier1, tier2, tier3);
            else if (field == ShieldUpgradeField.hp)
                return CheckValue(hp, tier1, tier2, tier3);
            else if (field == ShieldUpgradeField.damage)
                return CheckValue(damage, tier1, tier2, tier3);
            else if (field == ShieldUpgradeField.distance)
                return CheckValue(distance, tier1, tier2, tier3);
            else if (field == ShieldUpgradeField.reflect)
                return CheckValue(reflect, tier1, tier2, tier3);

            // Fields with no branch report that no upgrade is possible.
            return false;
        }

        /// <summary>
        /// Returns false only when the stat magnitude is within 0.0001 of the cap for currentTier:
        /// tier1 at tier 0, tier1 plus tier2 at tier 1, and all three summed otherwise.
        /// </summary>
        private bool CheckValue(float leftSide, float tier1, float tier2, float tier3)
        {
            //CHECK IF EQUAL
            if (currentTier == 0)
            {
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs(tier1)) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else if (currentTier == 1)
            {
                // Example: tier ends 10 and 5 at currentTier 1 give 15, so hp 15 blocks further
                // upgrades and hp 12 allows them.
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2))) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else
            {
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2 + tier3))) <= 0.0001f) // equal
                    return false;

                else
                    return true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Bonus stats selected by BonusUpgradeField; the hp enum member selects the hitPointAid stat.
    /// </summary>
    [Serializable]
    public class BonusUpgradeData
    {
        [JsonProperty] public BonusType type;
        /// <summary>
        /// Stored under the name hitPointAid in JSON even though the field enum calls it hp.
        /// </summary>
        [JsonProperty] [SerializeField] private float hitPointAid;
        [JsonProperty] [SerializeField] private float time;
        [JsonProperty] [SerializeField] private float bulletHp;

        /// <summary>
        /// Kept only through JSON because Unity does not store internal fields without
        /// SerializeField.
        /// </summary>
        [JsonProperty] internal int level;
        [JsonProperty] internal int currentTier;

        [JsonIgnore]
        public float HitPointAid
        {
            get { return hitPointAid; }
            set { hitPointAid = value; }
        }

        /// <summary>
        /// Time shares its name with UnityEngine.Time, so code inside this class that names Time
        /// refers to this property.
        /// </summary>
        [JsonIgnore]
        public float Time
        {
            get { return time; }
            set { time = value; }
        }

        [JsonIgnore]
        public float BulletHp
        {
            get { return bulletHp; }
            set { bulletHp = value; }
        }

        //get set values
        #region ACCESORS
        internal void AddValue(BonusUpgradeField field, float value)
        {
            // BonusUpgradeField.hp adds to hitPointAid; an unmatched field changes nothing.
            if (field == BonusUpgradeField.hp)
            {
                hitPointAid = hitPointAid + value;
            }
            else if (field == BonusUpgradeField.time)
            {
                time = time + value;
            }
            else if (field == BonusUpgradeField.bulletHp)
            {
                bulletHp = bulletHp + value;
            }
        }

        /// <summary>
        /// Maps the field to its stat and returns 0 when no branch matches.
        /// </summary>
        internal float GetValue(BonusUpgradeField field)
        {
            if (field == BonusUpgradeField.hp)
            {
                return hitPointAid;
            }
            else if (field == BonusUpgradeField.time)
            {
                return time;
            }
            else if (field == BonusUpgradeField.bulletHp)
            {
                return bulletHp;
            }

            // Indistinguishable from a stat whose value is 0.
            return 0;
        }

        /// <summary>
        /// Overwrites one stat; level and currentTier are not changed.
        /// </summary>
        internal void SetValue(BonusUpgradeField field, float value)
        {
            if (field == BonusUpgradeField.hp)
            {
                hitPointAid = value;
            }
            else if (field == BonusUpgradeField.time)
            {
                time = value;
            }
            else if (field == BonusUpgradeField.bulletHp)
            {
                bulletHp = value;
            }
        }

        /// <summary>
        /// Clears stats, tier and level but not type.
        /// </summary>
        internal void ClearAll()
        {
            hitPointAid = 0;
            time = 0;
            currentTier = 0;
            bulletHp = 0;
            level = 0;
        }

        internal bool CanUpgradeField(BonusUpgradeField field)
        {
            // The three tier lookups run first, so GlobalController.instance must be ready before
            // any call.
            float tier1 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 0);
            float tier2 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 1);
            float tier3 = GlobalController.instance.gameSettings.upgradeSettings.GetTierEndValue(type, field, 2);

            if (field == BonusUpgradeField.hp)
                return CheckValue(hitPointAid, tier1, tier2, tier3);
            else if (field == BonusUpgradeField.time)
                return CheckValue(time, tier1, tier2, tier3);
            else if (field == BonusUpgradeField.bulletHp)
                return CheckValue(bulletHp, tier1, tier2, tier3);

            // An unmatched field never allows an upgrade.
            return false;
        }

        /// <summary>
        /// Same rule as the other CheckValue methods: the stat is capped once its magnitude equals
        /// the cumulative tier sum within 0.0001.
        /// </summary>
        private bool CheckValue(float leftSide, float tier1, float tier2, float tier3)
        {
            //CHECK IF EQUAL
            if (currentTier == 0)
            {
                // At tier 0, for example, a tier1 end of 4 blocks a time of 4 or -4 and allows
                // 3.9.
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs(tier1)) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else if (currentTier == 1)
            {
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2))) <= 0.0001f) // equal
                    return false;
                else
                    return true;
            }
            else
            {
                if (Mathf.Abs(Mathf.Abs(leftSide) - Mathf.Abs((tier1 + tier2 + tier3))) <= 0.0001f) // equal
                    return false;

                else
                    return true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Container for every saved upgrade entry, one list per upgrade kind.
    /// </summary>
    [Serializable]
    public class UpgradesList
    {
        /// <summary>
        /// Each list starts empty rather than null, so code can add to or loop over a new instance
        /// at once.
        /// </summary>
        [JsonProperty] public List<WeaponUpgradeData> weaponUpgrades = new List<WeaponUpgradeData>();
        [JsonProperty] public List<ShieldUpgradeData> shieldUpgrades = new List<ShieldUpgradeData>();
        [JsonProperty] public List<BonusUpgradeData> bonusUpgrades = new List<BonusUpgradeData>();
    }
}
