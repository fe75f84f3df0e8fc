/*
 * Holds the saved daily reward and roulette progress: the next gift index, the roulette time
 * indices and the last gift times, stored as DateTime ticks.
 */
using UnityEngine;

namespace SOLID.Daily
{
    class DailyAsset : ScriptableObject
    {
        #region Fields

        [SerializeField] internal int dailyNextGiftIndex;
        [SerializeField] internal ulong dailyLastGiftTime;

        [SerializeField] internal int rouletteNextTimeIndex;
        [SerializeField] internal int rouletteCurrentTimeIndex;
        [SerializeField] internal ulong rouletteLastGiftTime;

        #endregion
    }
}
