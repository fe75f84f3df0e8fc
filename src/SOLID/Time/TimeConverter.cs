/*
 * Converts minutes and hours to seconds or milliseconds as floats. Also holds RouletteTime, a
 * serializable list of roulette wait times.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLID.Time
{
    class TimeConverter
    {
        internal float ConvertMinutesToSeconds(float minutes)
        {
            return minutes * 60;
        }

        internal float ConvertMinutesToMilliseconds(float minutes)
        {
            // Example: 15 minutes gives 900,000.
            return minutes * 60 * 1000;
        }

        internal float ConvertHoursToSeconds(float hours)
        {
            return hours * 60 * 60;
        }

        internal float ConvertHoursToMilliseconds(float hours)
        {
            return hours * 60 * 60 * 1000;
        }
    }

    [System.Serializable]
    struct RouletteTime
    {
        [SerializeField]
        [Range(0, 300)]
        internal List<float> times;

        internal RouletteTime(List<float> _times)
        {
            // The constructor copies the elements into a new list, so later changes to the passed
            // list do not reach this one.
            times = new List<float>();

            times.AddRange(_times);
        }
    }
}
