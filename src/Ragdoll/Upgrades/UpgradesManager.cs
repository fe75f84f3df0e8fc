/*
 * Holds the upgrade configuration asset and the small inspector structs it lists. UpgradeSettings
 * stores weapon, bonus and shield upgrade settings by type, plus bot templates and field images.
 * Its lookups scan linearly by type and use the first match. Tier indices 0, 1 and 2 select tier1,
 * tier2 and tier3, and a missing type or any other index gives 0 or a newly built value instead of
 * an error. SetBotSettings copies one bot-level template's entries into
 * UpgradesData.Instance.otherPlayer, so that data must exist when it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// Eget asset som kommer innehålla allt som ska upgraderas via menyn
    /// Skriv här hur mycket priseran ska ökas osv
    /// assetet kommer laddas in via resources i Assetsen. 
    /// Använd scriptable object i Unity för att fixa enkelt
    /// </summary>

    [System.Serializable]
    public struct UpgradeMenuInfo
    { 
        public int coinPrice;
        public int soulsPrice;

        [SerializeField]
        string shopName;

        public Sprite icon;

        /// <summary>
        /// SerializeField lets Unity save this non-public field and show it in the inspector.
        /// </summary>
        [SerializeField]
        internal bool disabled;

        /// <summary>
        /// Logs the name through GGManager before returning the serialized value.
        /// </summary>
        internal string GetShopName()
        {
            GGManager.Log("GetShopName:" + shopName);
            if (shopName == "")
            {
                shopName = "";
            }
            
            return shopName;
        }
    }


    /// <summary>
    /// Pairs a weapon upgrade field with its icon and a private description; UpgradeSettings looks
    /// these up by type in GetTypeImage and GetTypeDesc.
    /// </summary>
    [System.Serializable]
    public struct WeaponFieldImage
    {
        public WeaponUpgradeField type;
        public Sprite image;

        [SerializeField]
        string desc;

        internal string GetDesc()
        {
            return desc;
        }
    }

    /// <summary>
    /// Same pairing for bonus upgrade fields.
    /// </summary>
    [System.Serializable]
    public struct BonusFieldImage
    {
        public BonusUpgradeField type;
        public Sprite image;

        [SerializeField]
        string desc;

        internal string GetDesc()
        {
            return desc;
        }
    }


    /// <summary>
    /// Same pairing for shield upgrade fields.
    /// </summary>
    [System.Serializable]
    public struct ShieldFieldImage
    {
        public ShieldUpgradeField type;
        public Sprite image;

        [SerializeField]
        string desc;

        internal string GetDesc()
        {
            return desc;
        }
    }


    /// <summary>
    /// CreateAssetMenu adds an UpgradeSettings entry to the editor's Create menu, so the asset can
    /// be made there.
    /// </summary>
    [CreateAssetMenu(fileName = "UpgradeSettings", menuName = "UpgradeSettings")]
    public class UpgradeSettings : ScriptableObject
    {
        public WeaponUpgradeSetting[] weaponUpgrades;
        public BonusUpgradeSetting[] bonusUpgrades;
        public ShieldUpgradeSetting[] shieldUpgrades;


        [Header("Bot Templates")]
        public List<BotUpgradeTemplate> botUpgrades;

        [Header("Weapon Type Images")]
        public List<WeaponFieldImage> weaponFieldImages;

        public List<BonusFieldImage> bonusFieldImages;

        public List<ShieldFieldImage> shieldFieldImages;


        public void SetBotSettings()
        {
            // Find returns the first template whose level equals the current botLevel.
            BotUpgradeTemplate BUT = botUpgrades.Find(x => x.level == PlayerGlobalSettings.Instance.botLevel);

            // Only a template that has settings is applied.
            if (BUT.settings != null) 
            {
                // Each template entry overwrites every otherPlayer entry of the same type.
                // otherPlayer entries with no match keep their values, and template types missing
                // from otherPlayer are not added. If the template lists a type twice, the later
                // entry wins.
                for (int i = 0; i < BUT.settings.weaponUpgrades.Count; i++)
                {
                    for (int a = 0; a < UpgradesData.Instance.otherPlayer.weaponUpgrades.Count; a++)
                    {
                        if (BUT.settings.weaponUpgrades[i].type == UpgradesData.Instance.otherPlayer.weaponUpgrades[a].type)
                        {
                            UpgradesData.Instance.otherPlayer.weaponUpgrades[a] = BUT.settings.weaponUpgrades[i];
                        }
                    }                    
                }

                for (int i = 0; i < BUT.settings.shieldUpgrades.Count; i++)
                {
                    for (int a = 0; a < UpgradesData.Instance.otherPlayer.shieldUpgrades.Count; a++)
                    {
                        if (BUT.settings.shieldUpgrades[i].type == UpgradesData.Instance.otherPlayer.shieldUpgrades[a].type)
                        {
                            UpgradesData.Instance.otherPlayer.shieldUpgrades[a] = BUT.settings.shieldUpgrades[i];
                        }
                    }
                }

                for (int i = 0; i < BUT.settings.bonusUpgrades.Count; i++)
                {
                    for (int a = 0; a < UpgradesData.Instance.otherPlayer.bonusUpgrades.Count; a++)
                    {
                        if (BUT.settings.bonusUpgrades[i].type == UpgradesData.Instance.otherPlayer.bonusUpgrades[a].type)
                        {
                            UpgradesData.Instance.otherPlayer.bonusUpgrades[a] = BUT.settings.bonusUpgrades[i];
                        }

                    }
                }               
            }
        }


        /// <summary>
        /// List.Find returns default(WeaponFieldImage) when no entry has this type, so a missing
        /// type yields a null sprite rather than an exception.
        /// </summary>
        public Sprite GetTypeImage(WeaponUpgradeField type)
        {
            return weaponFieldImages.Find(x => x.type == type).image;
        }

        public Sprite GetTypeImage(BonusUpgradeField type)
        {
            return bonusFieldImages.Find(x => x.type == type).image;
        }

        public Sprite GetTypeImage(ShieldUpgradeField type)
        {
            return shieldFieldImages.Find(x => x.type == type).image;
        }

        /// <summary>
        /// A missing type gives the default struct, whose desc is null.
        /// </summary>
        public string GetTypeDesc(WeaponUpgradeField type)
        {
            return weaponFieldImages.Find(x => x.type == type).GetDesc();
        }

        public string GetTypeDesc(BonusUpgradeField type)
        {
            return bonusFieldImages.Find(x => x.type == type).GetDesc();
        }

        public string GetTypeDesc(ShieldUpgradeField type)
        {
            return shieldFieldImages.Find(x => x.type == type).GetDesc();
        }

        /// <summary>
        /// Returns the first entry of this type; with none, it returns a newly constructed
        /// WeaponUpgradeSetting rather than null.
        /// </summary>
        public WeaponUpgradeSetting GetUpgradeSettings(WeaponType type)
        {
            for (int i = 0; i < weaponUpgrades.Length; i++)
            {
                if (weaponUpgrades[i].type == type)
                {
                    return weaponUpgrades[i];
                }
            }

            return new WeaponUpgradeSetting();
        }

        /// <summary>
        /// Same first-match scan for bonus settings, with a new BonusUpgradeSetting as fallback.
        /// </summary>
        public BonusUpgradeSetting GetUpgradeSettings(BonusType type)
        {
            for (int i = 0; i < bonusUpgrades.Length; i++)
            {
                if (bonusUpgrades[i].type == type)
                {
                    return bonusUpgrades[i];
                }
            }

            return new BonusUpgradeSetting();
        }

        /// <summary>
        /// Same first-match scan for shield settings, with a new ShieldUpgradeSetting as fallback.
        /// </summary>
        public ShieldUpgradeSetting GetUpgradeSettings(ShieldType type)
        {
            for (int i = 0; i < shieldUpgrades.Length; i++)
            {
                if (shieldUpgrades[i].type == type)
                {
                    return shieldUpgrades[i];
                }
            }

            return new ShieldUpgradeSetting();
        }

        /// <summary>
        /// Reads one field's value at a tier: GetTierEndValue(type, field, 1) returns the value of
        /// the tier2 entry whose field matches. A tier outside 0 to 2, or a type with no entry,
        /// returns 0.
        /// </summary>
        public float GetTierEndValue(WeaponType type, WeaponUpgradeField field, int tier)
        {
            for (int w = 0; w < weaponUpgrades.Length; w++)
            {
                if (weaponUpgrades[w].type == type)
                {
                    if (tier == 0)
                    {
                        WeaponUpgradeTier data = weaponUpgrades[w].tier1;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 1)
                    {
                        WeaponUpgradeTier data = weaponUpgrades[w].tier2;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 2)
                    {
                        WeaponUpgradeTier data = weaponUpgrades[w].tier3;
                        return data.fields.Find(x => x.field == field).value;
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Same tier mapping as GetTierEndValue, but returns the whole tier; an unmatched type or
        /// tier gives a new WeaponUpgradeTier.
        /// </summary>
        public WeaponUpgradeTier GetTierData(WeaponType type ,int currentTier)
        {
            for (int w = 0; w < weaponUpgrades.Length; w++)
            {
                if (weaponUpgrades[w].type == type)
                {
                    if (currentTier == 0)
                    {
                        return weaponUpgrades[w].tier1;
                    }
                    else if (currentTier == 1)
                    {
                        return weaponUpgrades[w].tier2;
                    }
                    else if (currentTier == 2)
                    {
                        return weaponUpgrades[w].tier3;
                    }
                }
            }
            return new WeaponUpgradeTier();
        }


        /// <summary>
        /// Shield version of the tier value lookup, with the same 0 to 2 mapping and 0 fallback.
        /// </summary>
        public float GetTierEndValue(ShieldType type, ShieldUpgradeField field, int tier)
        {
            for (int w = 0; w < shieldUpgrades.Length; w++)
            {
                if (shieldUpgrades[w].type == type)
                {
                    if (tier == 0)
                    {
                        ShieldUpgradeTier data = shieldUpgrades[w].tier1;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 1)
                    {
                        ShieldUpgradeTier data = shieldUpgrades[w].tier2;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 2)
                    {
                        ShieldUpgradeTier data = shieldUpgrades[w].tier3;
                        return data.fields.Find(x => x.field == field).value;
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Returns the whole shield tier for 0 to 2, otherwise a new ShieldUpgradeTier.
        /// </summary>
        public ShieldUpgradeTier GetTierData(ShieldType type, int currentTier)
        {
            for (int w = 0; w < shieldUpgrades.Length; w++)
            {
                if (shieldUpgrades[w].type == type)
                {
                    if (currentTier == 0)
                    {
                        return shieldUpgrades[w].tier1;
                    }
                    else if (currentTier == 1)
                    {
                        return shieldUpgrades[w].tier2;
                    }
                    else if (currentTier == 2)
                    {
                        return shieldUpgrades[w].tier3;
                    }
                }
            }
            return new ShieldUpgradeTier();
        }

        /// <summary>
        /// Bonus version of the tier value lookup, with the same mapping and 0 fallback.
        /// </summary>
        public float GetTierEndValue(BonusType type, BonusUpgradeField field, int tier)
        {
            for (int w = 0; w < bonusUpgrades.Length; w++)
            {
                if (bonusUpgrades[w].type == type)
                {
                    if (tier == 0)
                    {
                        BonusUpgradeTier data = bonusUpgrades[w].tier1;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 1)
                    {
                        BonusUpgradeTier data = bonusUpgrades[w].tier2;
                        return data.fields.Find(x => x.field == field).value;
                    }
                    else if (tier == 2)
                    {
                        BonusUpgradeTier data = bonusUpgrades[w].tier3;
                        return data.fields.Find(x => x.field == field).value;
                    }
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Returns the whole bonus tier for 0 to 2, otherwise a new BonusUpgradeTier.
        /// </summary>
        public BonusUpgradeTier GetTierData(BonusType type, int currentTier)
        {
            for (int w = 0; w < bonusUpgrades.Length; w++)
            {
                if (bonusUpgrades[w].type == type)
                {
                    if (currentTier == 0)
                    {
                        return bonusUpgrades[w].tier1;
                    }
                    else if (currentTier == 1)
                    {
                        return bonusUpgrades[w].tier2;
                    }
                    else if (currentTier == 2)
                    {
                        return bonusUpgrades[w].tier3;
                    }
                }
            }
            return new BonusUpgradeTier();
        }
    }

}
