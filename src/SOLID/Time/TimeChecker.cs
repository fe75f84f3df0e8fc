using UnityEngine;

namespace SOLID.Time
{
    class TimeChecker
    {
        internal long GetCurrentTime()
        {
            var currentTime = System.DateTime.Now.Ticks;

            return currentTime;
        }
    }
}
