/*
 * Decides whether a waiting period has elapsed between two tick timestamps, and optionally runs a
 * callback when it has.
 */
using UnityEngine;
using UnityEngine.UI;

using System;


internal class RewardReadiness
{
    internal enum TimeType
    {
        InMinutes,
        InHours
    }

    internal bool isReady(long TimeToCheck, ulong lastTime, float timeToNext, TimeType timeType, Action OnReadyCallback = null)
    {
        // Ticks are 100 ns, so dividing by TicksPerMillisecond (10,000) gives elapsed
        // milliseconds.
        ulong giftTime = ((ulong)(TimeToCheck - (long)lastTime) / TimeSpan.TicksPerMillisecond);

        float timeLeft = timeToNext;

        if (timeType == TimeType.InHours)
        {
            timeLeft *= 60 * 60 * 1000;
        }
        else
        {
            timeLeft *= 60 * 1000;
        }

        // For example, 10 minutes elapsed against timeToNext 0.5 hours gives (1,800,000 - 600,000)
        // / 1000 = 1200 s left.
        float _time = (timeLeft - giftTime) / 1000f;

        // Exactly zero remaining still counts as not ready.
        if (_time < 0)
        {
            if (OnReadyCallback != null)
            {
                OnReadyCallback.Invoke();
            }

            return true;
        }

        return false;
    }
}
