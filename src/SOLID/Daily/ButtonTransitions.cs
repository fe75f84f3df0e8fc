/*
 * On start, makes sure the daily save exists, loads it and sets button visibility. The daily
 * button shows once 15 minutes have passed since the last daily gift. Only when the daily reward
 * is not ready is the roulette button checked against 5 minutes; the roulette timer is shown while
 * the roulette is not ready.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLID.Daily;
using SOLID.Time;

namespace SOLID.Daily
{
    class ButtonTransitions : MonoBehaviour
    {
        DailyAssetManager assetManager = new DailyAssetManager();
        TimeEventRecorder timeEventRecorder = new TimeEventRecorder();

        [SerializeField] DailyRewardChecker dailyRewardChecker;
        [SerializeField] RouletteChecker rouletteChecker;

        [SerializeField] Button RouletteButton;
        [SerializeField] GameObject RouletteTimer;

        [SerializeField] Button DailyButton;

        [SerializeField] RouletteTime rTime;
        [SerializeField] DailyTime dTime;

        #region Main Methods

        void Start()
        {
            // CreateAsset must run before Load, because it writes a default save file when none
            // exists.
            assetManager.CreateAsset();

            CheckForButtons();
        }

        void CheckForButtons()
        {
            var daily = assetManager.Load();

            var dailyRewardState = dailyRewardChecker.IsDailyRewardReady(DailyButton, daily.dailyLastGiftTime, 15);

            // When the daily reward is ready, the roulette button and its timer keep whatever
            // state they already had.
            if (!dailyRewardState)
            {
                var rouletteState = rouletteChecker.IsRouletteReady(RouletteButton, daily.rouletteLastGiftTime, 5);

                if (!rouletteState)
                {
                    RouletteTimer.gameObject.SetActive(true);
                }
                else
                {
                    RouletteTimer.gameObject.SetActive(false);
                }
            }
        }

        #endregion
    }
}
