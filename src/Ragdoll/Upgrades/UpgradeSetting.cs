/*
 * The upgrade settings of one weapon, shield or bonus (UpgradeSettings asset): its menu info and three
 * tiers. Each tier lists how much every field grows over the tier and how many levels the tier has.
 * Prices grow with the tier; the shop shows each field's value at the end of a tier and how far the
 * local player has got towards it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Upgrades
{
    [Serializable]
    public struct WeaponFieldValue
    {
        public WeaponUpgradeField field;
        public float value;
    }

    [Serializable]
    public struct ShieldFieldValue
    {
        public ShieldUpgradeField field;
        public float value;
    }

    [Serializable]
    public struct BonusFieldValue
    {
        public BonusUpgradeField field;
        public float value;
    }

    [Serializable]
    public class WeaponUpgradeTier
    {
        public List<WeaponFieldValue> fields = new List<WeaponFieldValue>();
        public int levelsToEndTier;
    }

    [Serializable]
    public class ShieldUpgradeTier
    {
        public List<ShieldFieldValue> fields = new List<ShieldFieldValue>();
        public int levelsToEndTier;
    }

    [Serializable]
    public class BonusUpgradeTier
    {
        public List<BonusFieldValue> fields = new List<BonusFieldValue>();
        public int levelsToEndTier;
    }

    /// <summary>
    /// A field's value at the end of a tier, and how much of it the local player has (0..1).
    /// </summary>
    public struct ShopUpgradeValue
    {
        public float newValue;
        public float progress;

        public ShopUpgradeValue(float endValue, float currentValue)
        {
            newValue = endValue;
            progress = endValue == 0 ? 0 : Mathf.Clamp01(Mathf.Abs(currentValue / endValue));
        }
    }

    [Serializable]
    public class WeaponUpgradeSetting
    {
        public WeaponType type;
        public int index;
        public UpgradeMenuInfo info;
        public WeaponUpgradeTier tier1 = new WeaponUpgradeTier(), tier2 = new WeaponUpgradeTier(), tier3 = new WeaponUpgradeTier();

        public int GetCoinPrice()
        {
            return info.coinPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public int GetSoulsPrice()
        {
            return info.soulsPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public ShopUpgradeValue GetShopUpgradeValue(WeaponUpgradeField field, int tier)
        {
            WeaponUpgradeTier[] tiers = { tier1, tier2, tier3 };
            float end = 0;
            for (int i = 0; i <= tier && i < tiers.Length; i++)
                end += tiers[i].fields.Find(x => x.field == field).value;
            return new ShopUpgradeValue(end, UpgradesData.Instance.GetUpgradeData(type).GetValue(field));
        }
    }

    [Serializable]
    public class ShieldUpgradeSetting
    {
        public ShieldType type;
        public int index;
        public UpgradeMenuInfo info;
        public ShieldUpgradeTier tier1 = new ShieldUpgradeTier(), tier2 = new ShieldUpgradeTier(), tier3 = new ShieldUpgradeTier();

        public int GetCoinPrice()
        {
            return info.coinPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public int GetSoulsPrice()
        {
            return info.soulsPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public ShopUpgradeValue GetShopUpgradeValue(ShieldUpgradeField field, int tier)
        {
            ShieldUpgradeTier[] tiers = { tier1, tier2, tier3 };
            float end = 0;
            for (int i = 0; i <= tier && i < tiers.Length; i++)
                end += tiers[i].fields.Find(x => x.field == field).value;
            return new ShopUpgradeValue(end, UpgradesData.Instance.GetUpgradeData(type).GetValue(field));
        }
    }

    [Serializable]
    public class BonusUpgradeSetting
    {
        public BonusType type;
        public int index;
        public UpgradeMenuInfo info;
        public BonusUpgradeTier tier1 = new BonusUpgradeTier(), tier2 = new BonusUpgradeTier(), tier3 = new BonusUpgradeTier();

        public int GetCoinPrice()
        {
            return info.coinPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public int GetSoulsPrice()
        {
            return info.soulsPrice * (UpgradesData.Instance.GetUpgradeData(type).currentTier + 1);
        }

        public ShopUpgradeValue GetShopUpgradeValue(BonusUpgradeField field, int tier)
        {
            BonusUpgradeTier[] tiers = { tier1, tier2, tier3 };
            float end = 0;
            for (int i = 0; i <= tier && i < tiers.Length; i++)
                end += tiers[i].fields.Find(x => x.field == field).value;
            return new ShopUpgradeValue(end, UpgradesData.Instance.GetUpgradeData(type).GetValue(field));
        }
    }

    /// <summary>
    /// The upgrades a bot of this level fights with.
    /// </summary>
    [Serializable]
    public struct BotUpgradeTemplate
    {
        public int level;
        public UpgradesList settings;
    }

    /// <summary>
    /// One field row of the upgrade menu's right panel.
    /// </summary>
    [Serializable]
    public class MenuUpgradeField
    {
        public Image image;
        public Text amount;
        public Image progressBar;
        public Text desc;
    }
}
