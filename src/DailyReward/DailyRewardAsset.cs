/*
 * Describes one day's prize and can turn a skin prize into a concrete character or fall back to
 * energy. SetSkinReward loads every hero's saved record through DataSet and finds this entry's
 * position in the scene's DailyRewardComponent gift list. For a Skin entry it picks Thanos on the
 * eighth slot and Leia elsewhere, while that hero is still locked. Otherwise SetEnergyRewardType
 * rewrites the entry in place, so a later call sees an Energy entry and changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

namespace DailyReward
{
    [System.Serializable]
    internal class DailyRewardAsset
    {
        [SerializeField] private DailyRewardType rewardType;
        [SerializeField] private int amount;
        /// <summary>
        /// Not serialized by Unity, so it starts null and is filled by SetSkinReward or
        /// SetEnergyRewardType.
        /// </summary>
        internal Sprite icon;
        internal CharacterObject skinPrize;

        internal DailyRewardType GetDailyRewardType()
        {
            return rewardType;
        }

        internal int GetAmount()
        {
            return amount;
        }

        /// <summary>
        /// Twice the stored amount, for example 500 gives 1000; the stored amount itself is
        /// unchanged.
        /// </summary>
        internal int GetDouble()
        {
            return amount * 2;
        }

        internal void SetSkinReward(List<Avatar> skinAvatar)
        {
            var component = Object.FindObjectOfType<DailyRewardComponent>();
            var characterList = new List<CharacterObject>();
            characterList.AddRange(DataSet());

            if (component != null)
            {
                if (rewardType == DailyRewardType.Skin)
                {
                    if (component.gifts.IndexOf(this) == 7)
                    {
                        // Falls back to energy when no locked Thanos record exists.
                        if (characterList.Exists(a => a.characterType == HeroType.Thanos && a.isUnlocked == false))
                        {
                            skinPrize = characterList.Find(a => a.characterType == HeroType.Thanos);
                            icon = skinAvatar.Find(a => a.GetCharacterType() == HeroType.Thanos).GetSprite();
                        }
                        else
                        {
                            SetEnergyRewardType(component);
                        }
                    }
                    else
                    {
                        if (characterList.Exists(a => a.characterType == HeroType.Leia && a.isUnlocked == false))
                        {
                            skinPrize = characterList.Find(a => a.characterType == HeroType.Leia);
                            icon = skinAvatar.Find(a => a.GetCharacterType() == HeroType.Leia).GetSprite();
                        }
                        else
                        {
                            SetEnergyRewardType(component);
                        }
                    }
                }
            }
        }

        private void SetEnergyRewardType(DailyRewardComponent component)
        {
            // Copies the icon of the first Energy entry in the gift list and forces a single
            // energy unit, overwriting the serialized type and amount on this object.
            icon = component.gifts.Find(a => a.rewardType == DailyRewardType.Energy).icon;
            rewardType = DailyRewardType.Energy;
            amount = 1;
        }

        private List<CharacterObject> DataSet()
        {
            var dataSet = new List<CharacterObject>();
            var path = PathManager.GetCharacterPath();

            foreach (var character in (HeroType[])System.Enum.GetValues(typeof(HeroType)))
            {
                var fileName = character.ToString();
                var statusInstance = ScriptableObject.CreateInstance<CharacterObject>();
                statusInstance.characterType = character;
                dataSet.Add(LoadManager.Load(statusInstance, fileName, path));
                // Hidden from the hierarchy and kept out of scene saving and asset unloading; the
                // flag is set on the created instance after Load returns.
                statusInstance.hideFlags = HideFlags.HideAndDontSave;
            }

            return dataSet;
        }
    }
}
