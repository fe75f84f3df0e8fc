/*
 * Serializable sprite tables for daily gifts. Avatars map a hero type to its portrait. Skins hold,
 * for each reward type, three sprites and the amount bounds that go with them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Skins
{
    [Serializable]
    internal class DailyGiftSkin
    { 
        [SerializeField]
        internal List<Avatar> avatars = new List<Avatar>();
        [SerializeField]
        internal List<Skin> skins = new List<Skin>();


        [Serializable]
        internal struct Avatar
        {
            [SerializeField]
            internal HeroType type;
            [SerializeField]
            internal Sprite sprite;
        }

        [Serializable]
        internal class Skin
        {
            [SerializeField]
            internal DailyReward.DailyRewardType dailyRewardType;
            /// <summary>
            /// slightly is the sprite that DailyGiftCustomizer uses as the icon when a gift falls
            /// back to energy.
            /// </summary>
            [SerializeField, Space(10)]
            internal Sprite slightly;
            [SerializeField, Space(10)]
            internal Sprite normally;
            [SerializeField, Space(10)]
            internal Sprite many;

            /// <summary>
            /// Each bound defaults to the widest int value on its side, int.MaxValue or
            /// int.MinValue, until it is set in the inspector.
            /// </summary>
            [SerializeField]
            internal int slightlyMax = int.MaxValue;
            [SerializeField]
            internal int normallyMin = int.MinValue;
            [SerializeField]
            internal int normallyMax = int.MaxValue;
            [SerializeField]
            internal int manyMin = int.MinValue;
        }
    }
}
