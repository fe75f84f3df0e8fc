/*
 * Three icons for one reward type plus the amount bands that choose between them, read by
 * DailyRewardComponent.SetupGifts.
 */
using System;
using UnityEngine;

namespace DailyReward
{
    [Serializable]
    class RewardSkin
    {
        [SerializeField] internal DailyRewardType dailyRewardType;
        [Space(10)]
        [SerializeField] internal Sprite slightly;
        [Space(10)]
        [SerializeField] internal Sprite normally;
        [Space(10)]
        [SerializeField] internal Sprite many;
        /// <summary>
        /// With the default values the slightly band matches every non-negative amount, so the
        /// later bands only come into play once these are set.
        /// </summary>
        [SerializeField] internal int slightlyMax = int.MaxValue;

        [SerializeField] internal int normallyMin = int.MinValue;
        [SerializeField] internal int normallyMax = int.MaxValue;

        [SerializeField] internal int manyMin = int.MinValue;
    }
}
