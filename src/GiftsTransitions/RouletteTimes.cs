/*
 * Ordered serializable cooldown list, indexed by the saved ID or the spin count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GiftsTransitions
{
    [Serializable]
    class RouletteTimes
    {
        [SerializeField]
        internal List<RouletteTime> rouletteTimes = new List<RouletteTime>();
    }
}
