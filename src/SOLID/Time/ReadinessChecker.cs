/*
 * Reports whether a wait given in minutes has passed since a tick timestamp, using the current
 * local time from TimeChecker.
 */
using UnityEngine;

namespace SOLID.Time
{
    class ReadinessChecker : TimeChecker
    {
        internal TimeConverter converter = new TimeConverter();
        internal bool IsReady(ulong lastGiftTime, float minutes)
        {
            var currentTime = GetCurrentTime();

            ulong deltaTime = (ulong)(currentTime - (long)lastGiftTime) / System.TimeSpan.TicksPerMillisecond;

            var timeToNext = converter.ConvertMinutesToMilliseconds(minutes) - deltaTime;

            // Example: 5 minutes is 300,000 ms; after 301,000 ms elapsed the result is -1, so it
            // returns true. An exact match gives 0 and returns false.
            if (timeToNext / 1000 < 0)
                return true;

            return false;
        }
    }
}
