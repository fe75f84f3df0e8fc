/*
 * Persisted roulette cooldown: the index of the next and of the current cooldown in the list of
 * roulette times, and the time of the last spin in ticks.
 */
using UnityEngine;

namespace GiftsTransitions
{
    internal class RoulletteTimeAsset : ScriptableObject
    {
        [SerializeField] internal int nextID;
        [SerializeField] internal int currentUsedTimeID;
        [SerializeField] internal ulong lastGiftTime;
    }
}
