/*
 * Serializable pair of a hero type and a sprite, set in the inspector and read through two
 * getters; DailyRewardComponent hands a list of these to each skin gift.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace DailyReward
{
    [Serializable]
    class Avatar
    {
        [SerializeField] UnityEngine.UI.Extensions.CharacterStore.HeroType type;
        [SerializeField] Sprite sprite;

        internal UnityEngine.UI.Extensions.CharacterStore.HeroType GetCharacterType()
        {
            return type;
        }

        internal Sprite GetSprite()
        {
            return sprite;
        }
    }
}
