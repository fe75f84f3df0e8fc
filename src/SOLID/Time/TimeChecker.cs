/*
 * Supplies the current local time as DateTime ticks for the time checks.
 */
using UnityEngine;

namespace SOLID.Time
{
    class TimeChecker
    {
        internal long GetCurrentTime()
        {
            return System.DateTime.Now.Ticks;
        }
    }
}
