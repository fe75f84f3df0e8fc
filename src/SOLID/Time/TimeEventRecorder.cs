/*
 * Records reward events in the daily save. Each method loads the asset through DailyAssetManager,
 * changes one field and saves. Timestamps are the current DateTime ticks. The daily gift index
 * wraps to 0 after the last gift, while the roulette index stops at the last one.
 */
using SOLID.Daily;
using UnityEngine;

namespace SOLID.Time
{
    class TimeEventRecorder : TimeChecker
    {
        internal void RecordRouletteTime(DailyAssetManager manager)
        {
            var currentTime = GetCurrentTime();

            // This edits the object Load returned, which the manager holds, so the Save that
            // follows writes the change.
            manager.Load().rouletteLastGiftTime = (ulong)currentTime;

            manager.Save();
        }

        internal void RecordRouletteTimesIndex(DailyAssetManager manager, int length)
        {
            var dailyAsset = manager.Load();
            var tempIndex = dailyAsset.rouletteCurrentTimeIndex;

            // Example: with length 4 the index goes 0, 1, 2, 3 and then stays at 3; a negative
            // index is never incremented.
            if (dailyAsset.rouletteNextTimeIndex >= 0 && dailyAsset.rouletteNextTimeIndex < length - 1)
            {
                dailyAsset.rouletteNextTimeIndex++;
            }

            dailyAsset.rouletteCurrentTimeIndex = tempIndex;

            manager.Save();
        }

        internal void RecordDailyTime(DailyAssetManager manager)
        {
            var currentTime = GetCurrentTime();

            manager.Load().dailyLastGiftTime = (ulong)currentTime;

            manager.Save();
        }

        internal void RecordDailyNextGiftID(DailyAssetManager manager, int giftsLength)
        {
            var dailyAsset = manager.Load();

            // Example: with giftsLength 7, index 6 wraps to 0. Negative or out-of-range indices
            // are also reset to 0.
            if (dailyAsset.dailyNextGiftIndex >= 0 && dailyAsset.dailyNextGiftIndex < giftsLength - 1)
            {
                dailyAsset.dailyNextGiftIndex++;
            }
            else
            {
                dailyAsset.dailyNextGiftIndex = 0;
            }

            manager.Save();
        }
    }
}
