/*
 * A serializable roulette group whose try and success counters persist in a RouletteReward asset
 * named after groupType. GroupAssetInitialization must run first: it creates the asset, or loads
 * it when a file of that name exists, and initialises the group's items. Each counter change is
 * saved at once. CheckAndSet clears both counters after length tries. Chance turns the remaining
 * goods and remaining tries into a weight.
 */
using System.Collections.Generic;
using System.IO;//for isFileExists
using UnityEngine;

namespace Ragdoll.Roulette
{
    [System.Serializable]
    class Group
    {
        #region FIELDS

        #region CLASSES

        /// <summary>
        /// Number of tries in one cycle before CheckAndSet clears the counters.
        /// </summary>
        [SerializeField]
        private int length = 5;

        #endregion


        #region PROPERTIESS

        [SerializeField]
        internal List<Item> itemsInGroup = new List<Item>();

        #endregion

        #endregion

        #region CLASSES

        [SerializeField]
        internal GroupType groupType;

        [SerializeField]
        internal float max;

        [SerializeField]
        internal float k;

        internal RouletteReward data;

        #endregion

        #region METHODS

        internal float totalChanceHelperI;
        internal float percent;
        internal float rangeFrom;
        internal float rangeTo;
        
        internal void GroupAssetInitialization()
        {
            data = ScriptableObject.CreateInstance<RouletteReward>();

            data.name = groupType.ToString();
            // Keeps the in-memory asset out of the scene and out of Unity's automatic unloading.
            data.hideFlags = HideFlags.HideAndDontSave;
            
            if (!File.Exists(PathsAndNames.RewardFolder() + data.name))
            {
                data = SaveAndLoad.SaveRewardAsset(data);
            }
            else
            {
                data = SaveAndLoad.LoadRewardAsset(data);
            }

            for (int i = 0; i < itemsInGroup.Count; i++)
            {
                Item current = itemsInGroup[i];

                current.DataInitialization();
                current.groupType = groupType;
            }
        }

        internal void IncrementTries()
        {
            data.tries++;

            data = SaveAndLoad.SaveRewardAsset(data);
        }

        internal void IncrementGoods()
        {
            data.goods++;

            data = SaveAndLoad.SaveRewardAsset(data);
        }

        /// <summary>
        /// Calling this before Chance keeps the divisor length - tries above zero, since tries
        /// equal to length is reset here.
        /// </summary>
        internal void CheckAndSet()
        {
            if (data.tries == length)
            {
                data.tries = 0;
                data.goods = 0;

                data = SaveAndLoad.SaveRewardAsset(data);
            }
        }

        /// <summary>
        /// Remaining goods divided by remaining tries, scaled by remaining goods to the power k.
        /// Example: max 3, goods 1, length 5, tries 2 and k 1 gives (2 / 3) * 2 ≈ 1.33.
        /// </summary>
        internal float Chance()
        {
            return (((max - data.goods) / (length - data.tries))) * (float)System.Math.Pow((max - data.goods), k);
        }

        #endregion
    }
}
