/*
 * One day's gift: type and amount are serialized, while index, icon and skinPrize have no
 * SerializeField and are not saved with the asset. SetSkinReward reads index and writes icon and
 * skinPrize.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Gifts
{
    #region DailyGift
    [Serializable]
    internal class DailyGift
    {
        #region PrivateVariables
        [SerializeField]
        internal DailyReward.DailyRewardType type;
        [SerializeField]
        internal int amount;
        #endregion

        #region PublicVariables
        internal int index;
        internal Sprite icon;
        internal CharacterObject skinPrize;
        #endregion
    }
    #endregion
}
