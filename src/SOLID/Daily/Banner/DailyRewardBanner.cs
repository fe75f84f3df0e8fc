/*
 * Holds the references used by the daily reward banner: the daily table, the customizer, the claim
 * buttons and the coin, energy and soul handlers.
 */
using SOLID.Daily.Banner.Skin;
using SOLID.Daily.Gifts;
using UnityEngine;
using UnityEngine.UI;
using DailyReward;

namespace SOLID.Daily.Banner
{
    class DailyRewardBanner : MonoBehaviour
    {
        [SerializeField] internal DailyTable table;
        [SerializeField] internal DailyBannerCustomizer customizer;

        [SerializeField] internal ClaimButtons claimButtons;

        [SerializeField] internal CoinsHandler coinsHandler;
        [SerializeField] internal EnergyHandler energyHandler;
        [SerializeField] internal SoulsHandler soulsHandler;

        /// <summary>
        /// Runs in the editor and fills each unassigned handler with the first matching object
        /// found in the scene. Handlers that are already assigned are left unchanged.
        /// </summary>
        void OnValidate()
        {
            if (coinsHandler == null)
                coinsHandler = FindObjectOfType<CoinsHandler>();
            if (energyHandler == null)
                energyHandler = FindObjectOfType<EnergyHandler>();
            if (soulsHandler == null)
                soulsHandler = FindObjectOfType<SoulsHandler>();
        }
    }
}
