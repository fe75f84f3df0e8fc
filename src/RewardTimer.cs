/*
 * Runs a once-per-second countdown coroutine that writes HH:MM:SS into a Text and calls OnEnd when
 * it reaches zero. The remaining time is computed the same way as in the readiness check, then
 * rounded to whole seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class RewardTimer
{
    internal enum TimeType
    {
        InMinutes,
        InHours
    }

    Coroutine timerRoutine;

    internal void StartTimer(MonoBehaviour behaviour, long serverTime, ulong lastGiftTime, float timeToNext,
        TimeType timeType, Text TextForTimer, Action OnEnd)
    {
        // Stops this instance's previous countdown, so only one runs per RewardTimer.
        if (timerRoutine != null)
            behaviour.StopCoroutine(timerRoutine);
        timerRoutine = behaviour.StartCoroutine(
            Timer(serverTime, lastGiftTime, timeToNext, timeType, TextForTimer, OnEnd));
    }

    IEnumerator Timer(long serverTime, ulong lastGiftTime, float timeToNext, TimeType timeType, Text TextForTimer, Action OnEnd)
    {
        ulong giftTime = ((ulong)(serverTime - (long)lastGiftTime) / TimeSpan.TicksPerMillisecond);

        float timeLeft = timeToNext;

        if (timeType == TimeType.InHours)
        {
            timeLeft *= 60 * 60 * 1000;
        }
        else
        {
            timeLeft *= 60 * 1000;
        }

        float _timeLeft = (timeLeft - giftTime) / 1000f;
        int _time = Mathf.RoundToInt(_timeLeft);

        long tempServerTime = serverTime;

        // A period that has already run out ends immediately. The loop below then runs zero times.
        if (_time <= 0)
        {
            OnEnd?.Invoke();
        }

        for (int i = 0; i <= _time - 1;)
        {
            tempServerTime += TimeSpan.TicksPerSecond;
            // Decremented before display, so the first text shown is one second below the starting
            // remainder.
            _timeLeft--;
            
            if (TextForTimer != null)
                TextForTimer.text = $"{((int)_timeLeft / 3600).ToString("00")}:{((int)(_timeLeft - ((int)_timeLeft / 3600) * 3600) / 60).ToString("00")}:{((int)(_timeLeft - ((int)_timeLeft / 3600) * 3600) % 60).ToString("00")}";

            yield return new WaitForSeconds(1f);

            // The counter advances here, after each one-second wait, so OnEnd fires after the
            // final wait.
            if (++i >= _time)
            {
                OnEnd?.Invoke();
            }
        }
    }
}
