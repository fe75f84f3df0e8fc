/*
 * The inspector-edited list of daily gifts together with their sprite tables. The class inherits
 * SetSkinReward from DailyGiftCustomizer.
 */
using System;
using System.Collections.Generic;
using SOLID.Daily.Skins;
using SOLID.Managers;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace SOLID.Daily.Gifts
{
    #region DailyTable
    [Serializable]
    internal class DailyTable : DailyGiftCustomizer
    {

        #region InitilizeTableData
        [SerializeField]
        internal List<DailyGift> gifts = new List<DailyGift>();
        [SerializeField]
        internal DailyGiftSkin skins = new DailyGiftSkin();
        #endregion
    }
    #endregion
}
