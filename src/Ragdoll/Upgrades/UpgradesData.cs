/*
 * The upgrades of the local player (saved as upgrades.json) and of the other fighter: the bot, from
 * the bot templates of the UpgradeSettings asset, or the remote player, from the room. Buying a level
 * raises the tier's fields in turn, so that each reaches its tier value at the tier's last level.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// A ScriptableObject, so Awake runs when the instance is created or loaded, and the save is
    /// read at once.
    /// </summary>
    public class UpgradesData : ScriptableObject
    {
        public static UpgradesData Instance { get; set; }

        /// <summary>
        /// Only localPlayer is written to disk. otherPlayer is rebuilt empty on every Load and
        /// replaced by SetBotUpgrades or SetOtherMultiUpgrades.
        /// </summary>
        public UpgradesList localPlayer = new UpgradesList();
        public UpgradesList otherPlayer = new UpgradesList();

        static string SavePath { get { return Application.persistentDataPath + "/" + "upgrades" + ".json"; } }

        /// <summary>
        /// Read on every use, so GlobalController.instance must exist before any upgrade or recount
        /// runs.
        /// </summary>
        static UpgradeSettings Settings { get { return GlobalController.instance.gameSettings.upgradeSettings; } }

        void Awake()
        {
            Load();
        }

        /// <summary>
        /// Find returns the first entry of the type, so a duplicate entry kept from a save is never
        /// used. Upgrade calls these with the default, so buying always changes localPlayer.
        /// </summary>
        public WeaponUpgradeData GetUpgradeData(WeaponType type, bool isLocal = true)
        {
            return (isLocal ? localPlayer : otherPlayer).weaponUpgrades.Find(x => x.type == type);
        }

        public ShieldUpgradeData GetUpgradeData(ShieldType type, bool isLocal = true)
        {
            return (isLocal ? localPlayer : otherPlayer).shieldUpgrades.Find(x => x.type == type);
        }

        public BonusUpgradeData GetUpgradeData(BonusType type, bool isLocal = true)
        {
            return (isLocal ? localPlayer : otherPlayer).bonusUpgrades.Find(x => x.type == type);
        }

        // the tier's fields are raised in turn, so field i of n is raised once every n levels
        static int Raises(int i, int n, int levels)
        {
            // With 3 fields and 7 levels, field 0 is raised at levels 0, 3 and 6, giving (7 + 2) /
            // 3 = 3. Field 1 is raised at levels 1 and 4, giving 8 / 3 = 2. Field 2 is raised at
            // levels 2 and 5, giving 7 / 3 = 2. That makes seven raises in all. A field index at
            // or past levels is never raised and gets 0.
            return i < levels ? (levels - i + n - 1) / n : 0;
        }

        static float Step(int i, int n, int levels, float value)
        {
            // Splits a field's tier value into equal steps, so the field reaches that value after
            // its last raise: a value of 30 over 3 raises gives steps of 10. Max(1, …) keeps a
            // field that is never raised from dividing by zero.
            return value / Mathf.Max(1, Raises(i, n, levels));
        }

        public void Upgrade(WeaponType type, out int field)
        {
            WeaponUpgradeData data = GetUpgradeData(type);
            WeaponUpgradeTier tier = Settings.GetTierData(type, data.currentTier);
            int n = tier.fields.Count;
            field = -1;
            // Starts at the field whose turn it is (level modulo n). When CanUpgradeField refuses
            // that field, the loop tries the following ones in order and stops after the first one
            // it raises. field stays -1 when none can be raised. With no fields, neither the loop
            // nor its modulo runs.
            for (int i = 0; i < n && field < 0; i++)
            {
                int f = (data.level + i) % n;
                if (data.CanUpgradeField(tier.fields[f].field))
                {
                    // The step is the one for the field actually raised, so a skipped turn moves a
                    // step to another field; the Recount at the end of the tier replaces these
                    // sums.
                    data.AddValue(tier.fields[f].field, Step(f, n, tier.levelsToEndTier, tier.fields[f].value));
                    field = (int)tier.fields[f].field;
                }
            }
            // The level counts even when no field was raised. On the tier's last level, level
            // resets to 0 and the tier advances. Recount then rebuilds the values from the
            // settings, so rounding and skipped fields do not carry into the next tier.
            if (++data.level >= tier.levelsToEndTier)
            {
                data.level = 0;
                data.currentTier++;
                Recount(data);
            }
            // Every purchase rewrites the whole local list to disk.
            Save();
        }

        /// <summary>
        /// Same steps as the weapon overload, for a shield entry.
        /// </summary>
        public void Upgrade(ShieldType type, out int field)
        {
            ShieldUpgradeData data = GetUpgradeData(type);
            ShieldUpgradeTier tier = Settings.GetTierData(type, data.currentTier);
            int n = tier.fields.Count;
            field = -1;
            for (int i = 0; i < n && field < 0; i++)
            {
                int f = (data.level + i) % n;
                if (data.CanUpgradeField(tier.fields[f].field))
                {
                    data.AddValue(tier.fields[f].field, Step(f, n, tier.levelsToEndTier, tier.fields[f].value));
                    field = (int)tier.fields[f].field;
                }
            }
            if (++data.level >= tier.levelsToEndTier)
            {
                data.level = 0;
                data.currentTier++;
                Recount(data);
            }
            Save();
        }

        /// <summary>
        /// Same steps as the weapon overload, for a bonus entry.
        /// </summary>
        public void Upgrade(BonusType type, out int field)
        {
            BonusUpgradeData data = GetUpgradeData(type);
            BonusUpgradeTier tier = Settings.GetTierData(type, data.currentTier);
            int n = tier.fields.Count;
            field = -1;
            for (int i = 0; i < n && field < 0; i++)
            {
                int f = (data.level + i) % n;
                if (data.CanUpgradeField(tier.fields[f].field))
                {
                    data.AddValue(tier.fields[f].field, Step(f, n, tier.levelsToEndTier, tier.fields[f].value));
                    field = (int)tier.fields[f].field;
                }
            }
            if (++data.level >= tier.levelsToEndTier)
            {
                data.level = 0;
                data.currentTier++;
                Recount(data);
            }
            Save();
        }

        // sets the values from the tier and level: full values of the tiers done, the steps of this one
        void Recount(WeaponUpgradeData data)
        {
            // Tier and level are kept aside and written back after ClearAll, so they survive the
            // reset whatever ClearAll does to them.
            int tier = data.currentTier, level = data.level;
            data.ClearAll();
            data.currentTier = tier;
            data.level = level;
            // Each finished tier adds its full field values. At most the first three tiers are
            // counted, however high currentTier is.
            for (int t = 0; t < tier && t < 3; t++)
                foreach (WeaponFieldValue f in Settings.GetTierData(data.type, t).fields)
                    data.AddValue(f.field, f.value);
            WeaponUpgradeTier current = Settings.GetTierData(data.type, tier);
            // The current tier's levels are replayed in strict turn, with no CanUpgradeField
            // check. With 3 fields at level 4, fields 0, 1, 2 and 0 each get a step, so field 0
            // gets two. The count check avoids a modulo by zero.
            for (int k = 0; k < level && current.fields.Count > 0; k++)
            {
                int i = k % current.fields.Count;
                data.AddValue(current.fields[i].field, Step(i, current.fields.Count, current.levelsToEndTier, current.fields[i].value));
            }
        }

        void Recount(ShieldUpgradeData data)
        {
            int tier = data.currentTier, level = data.level;
            data.ClearAll();
            data.currentTier = tier;
            data.level = level;
            for (int t = 0; t < tier && t < 3; t++)
                foreach (ShieldFieldValue f in Settings.GetTierData(data.type, t).fields)
                    data.AddValue(f.field, f.value);
            ShieldUpgradeTier current = Settings.GetTierData(data.type, tier);
            for (int k = 0; k < level && current.fields.Count > 0; k++)
            {
                int i = k % current.fields.Count;
                data.AddValue(current.fields[i].field, Step(i, current.fields.Count, current.levelsToEndTier, current.fields[i].value));
            }
        }

        void Recount(BonusUpgradeData data)
        {
            int tier = data.currentTier, level = data.level;
            data.ClearAll();
            data.currentTier = tier;
            data.level = level;
            for (int t = 0; t < tier && t < 3; t++)
                foreach (BonusFieldValue f in Settings.GetTierData(data.type, t).fields)
                    data.AddValue(f.field, f.value);
            BonusUpgradeTier current = Settings.GetTierData(data.type, tier);
            for (int k = 0; k < level && current.fields.Count > 0; k++)
            {
                int i = k % current.fields.Count;
                data.AddValue(current.fields[i].field, Step(i, current.fields.Count, current.levelsToEndTier, current.fields[i].value));
            }
        }

        /// <summary>
        /// Sets the local values again from the current settings, keeping every tier and level.
        /// </summary>
        public void RecountUpgrades()
        {
            localPlayer.weaponUpgrades.ForEach(Recount);
            localPlayer.shieldUpgrades.ForEach(Recount);
            localPlayer.bonusUpgrades.ForEach(Recount);
            // The recounted values replace the stored ones at once.
            Save();
        }

        public void SetBotUpgrades()
        {
            // otherPlayer gets an empty entry for every type before SetBotSettings runs, so no
            // values from an earlier opponent remain in it.
            otherPlayer = NewList();
            Settings.SetBotSettings();
        }

        public void SetOtherMultiUpgrades(UpgradesList list)
        {
            // The list is used as given: no missing entries are added, and it is never saved.
            otherPlayer = list;
        }

        public void ClearData()
        {
            // Resets every local entry to empty and overwrites the save file straight away.
            localPlayer = NewList();
            Save();
        }

        // one empty entry for every weapon, shield and bonus
        static UpgradesList NewList()
        {
            UpgradesList list = new UpgradesList();
            foreach (WeaponType t in Enum.GetValues(typeof(WeaponType)))
                list.weaponUpgrades.Add(new WeaponUpgradeData(0, 0, 0, 0) { type = t });
            foreach (ShieldType t in Enum.GetValues(typeof(ShieldType)))
                list.shieldUpgrades.Add(new ShieldUpgradeData { type = t });
            foreach (BonusType t in Enum.GetValues(typeof(BonusType)))
                list.bonusUpgrades.Add(new BonusUpgradeData { type = t });
            return list;
        }

        public void Load()
        {
            UpgradesList list = NewList();
            otherPlayer = NewList();
            if (!File.Exists(SavePath))
            {
                // With no save yet, the empty list becomes the local player's and is written out,
                // so the next Load finds a file.
                localPlayer = list;
                Save();
                return;
            }
            // Saved values are used as stored; they are not recounted against the current settings
            // here.
            localPlayer = JsonConvert.DeserializeObject<UpgradesList>(File.ReadAllText(SavePath));
            // a save from before a weapon, shield or bonus was added gets an empty entry for it
            localPlayer.weaponUpgrades.AddRange(list.weaponUpgrades.FindAll(x => !localPlayer.weaponUpgrades.Exists(y => y.type == x.type)));
            localPlayer.shieldUpgrades.AddRange(list.shieldUpgrades.FindAll(x => !localPlayer.shieldUpgrades.Exists(y => y.type == x.type)));
            localPlayer.bonusUpgrades.AddRange(list.bonusUpgrades.FindAll(x => !localPlayer.bonusUpgrades.Exists(y => y.type == x.type)));
        }

        void Save()
        {
            // Writes indented JSON of localPlayer alone and replaces the whole file each time.
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(localPlayer, Formatting.Indented));
        }
    }
}
