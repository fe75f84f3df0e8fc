/*
 * Decides what a Skin-type gift actually gives. It loads the character list and picks Tyson for
 * gift index 7 and Robot for any other index. If that hero is already unlocked, the gift becomes a
 * single energy reward. The passed DailyGift is changed in place, so callers read the result from
 * it.
 */
using SOLID.Daily.Skins;
using SOLID.Managers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Gifts
{
    internal class DailyGiftCustomizer
    {
        private CharactersLoader loader = new CharactersLoader();

        /// <summary>
        /// Null gifts and gifts of any type other than Skin are left untouched.
        /// </summary>
        internal void SetSkinReward(DailyGiftSkin skin, DailyGift currentGift)
        {
            if (currentGift != null && currentGift.type == DailyReward.DailyRewardType.Skin)
            {
                List<CharacterObject> characterObjects = new List<CharacterObject>();
                characterObjects.AddRange(loader.DataSet());

                // Example: index 7 with Tyson still locked sets skinPrize to the Tyson entry and
                // the icon to the Tyson avatar. Index 3 with Robot already unlocked becomes Energy
                // x1.
                if (currentGift.index == 7)
                {
                    if (characterObjects.Exists(a => a.characterType == HeroType.Tyson && a.isUnlocked == false))
                    {
                        currentGift.skinPrize = characterObjects.Find(a => a.characterType == HeroType.Tyson);
                        currentGift.icon = skin.avatars.Find(a => a.type == HeroType.Tyson).sprite;
                    }
                    else
                    {
                        SetEnergyRewardType(skin, currentGift);
                        return;
                    }
                }
                else
                {
                    if (characterObjects.Exists(a => a.characterType == HeroType.Robot && a.isUnlocked == false))
                    {
                        currentGift.skinPrize = characterObjects.Find(a => a.characterType == HeroType.Robot);
                        currentGift.icon = skin.avatars.Find(a => a.type == HeroType.Robot).sprite;
                    }
                    else
                    {
                        SetEnergyRewardType(skin, currentGift);
                        return;
                    }
                }
            }
        }

        private void SetEnergyRewardType(DailyGiftSkin skin, DailyGift currentGift)
        {
            // The icon comes from the skin entry whose type is Energy. Type and amount are
            // overwritten, so the gift is no longer a Skin.
            currentGift.icon = skin.skins.Find(a => a.dailyRewardType == DailyReward.DailyRewardType.Energy).slightly;
            currentGift.type = DailyReward.DailyRewardType.Energy;
            currentGift.amount = 1;
        }
    }
}
