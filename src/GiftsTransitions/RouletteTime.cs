/*
 * One serializable roulette cooldown entry in minutes, chosen by the saved time ID.
 */
using System;
using UnityEngine;
namespace GiftsTransitions
{
    [Serializable]
    class RouletteTime
    {
        [SerializeField]
        internal float timeInMinutes;

        internal RouletteTime(float _timeInMinutes)
        {
            timeInMinutes = _timeInMinutes;
        }
    }
}
