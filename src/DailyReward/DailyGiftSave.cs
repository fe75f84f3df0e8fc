/*
 * Persisted calendar progress: the next gift index and a last-gift timestamp.
 */
using UnityEngine;

namespace DailyReward
{
    internal class DailyGiftSave : ScriptableObject
    {
        [SerializeField] internal int nextGiftID;
        [SerializeField] internal ulong lastGiftTime;
    }
}
