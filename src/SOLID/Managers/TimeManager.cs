/*
 * Base class for the readiness checkers. It owns a ReadinessChecker and runs a single countdown
 * coroutine at a time, which writes the remaining time once per second through TimeVisualization
 * as hh:mm:ss.
 */
using SOLID.Time;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SOLID.Managers
{
    class TimeManager : MonoBehaviour
    {
        protected ReadinessChecker checker = new ReadinessChecker();

        [SerializeField] internal TimeVisualization timeVisualization;

        Coroutine routine;
        internal void SetTimer(ulong lastGiftTime, float minutesToNext)
        {
            // Any running countdown is stopped first, so only one coroutine updates the text.
            if (routine != null)
            {
                StopCoroutine(routine);

                routine = StartCoroutine(TimerRoutine(lastGiftTime, minutesToNext));
            }
            else
            {
                routine = StartCoroutine(TimerRoutine(lastGiftTime, minutesToNext));
            }
        }
        IEnumerator TimerRoutine(ulong lastGiftTime, float minutesToNext)
        {
            var currentTime = checker.GetCurrentTime();

            // Ticks are converted to milliseconds by dividing by 10,000.
            ulong deltaTime = (ulong)(currentTime - (long)lastGiftTime) / System.TimeSpan.TicksPerMillisecond;

            // Example: 15 minutes is 900,000 ms; after 300,000 ms have elapsed, secondsLeft is
            // 600.
            var secondsLeft = (checker.converter.ConvertMinutesToMilliseconds(minutesToNext) - deltaTime) / 1000;
            int seconds = Mathf.RoundToInt(secondsLeft);

            for (int i = 0; i <= seconds; i++)
            {
                currentTime += System.TimeSpan.TicksPerSecond;

                // secondsLeft is decremented before it is displayed, so with 600 seconds left the
                // first text is 00:09:59.
                secondsLeft--;

                timeVisualization.SetText(secondsLeft);

                yield return new WaitForSeconds(1f);
            }
        }
    }

    [System.Serializable]
    class TimeVisualization
    {
        [SerializeField] Text TimeText;

        internal void SetText(float seconds)
        {
            if (TimeText != null)
            {
                // Example: 3725 seconds gives "01:", then 125 seconds remain, which gives "02:05".
                // A null TimeText skips the update.
                TimeText.text = ((int)seconds / 3600).ToString("00") + ":";

                seconds -= ((int)seconds / 3600) * 3600;

                TimeText.text += ((int)seconds / 60).ToString("00") + ":"
                               + ((int)seconds % 60).ToString("00");
            }
        }
    }
}
