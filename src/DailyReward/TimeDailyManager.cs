/*
 * Runs a daily gift cycle. On awake it loads the saved gift record, or creates it first. On start
 * or when focus returns, it picks a time source and then either starts a countdown or shows the
 * rewards. When PlayerGlobalSettings.Instance.CustomMenu is 5 or more it waits for a server login
 * and asks for the server time. Below 5 it uses the local UTC clock. A click stamps the gift time,
 * moves to the next gift, saves the record and refreshes the display.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

using System.IO;

namespace DailyReward
{
    internal class TimeDailyManager : MonoBehaviour
    {
        internal DailyGiftSave data;

        #region serialized
        /// <summary>
        /// Length of the wait between gifts, limited to 0–24 hours in the inspector.
        /// </summary>
        [SerializeField]
        [Range(0f, 24f)]
        internal float HoursToNextGift = 24;

        [SerializeField]
        internal Text TextForTimer;
        #endregion
        #region containers
        [SerializeField]
        internal GiftsTransitions.GiftsUITransitions transitions;

        [SerializeField]
        internal GameSettingsMenu gameSettingsMenu;
        #endregion
        #region Server Time

        internal bool isStartProcessRunning = false;

        private Server.Time.TimeManager timeManager = new Server.Time.TimeManager();

        private RewardTimer rewardTimer = new RewardTimer();

        #endregion
        protected virtual void Awake()
        {
            CreateAsset();
        }

        void CreateAsset()
        {
            data = ScriptableObject.CreateInstance<DailyGiftSave>();
            data.name = "LastDailyRewardGiftAsset";
            data.hideFlags = HideFlags.HideAndDontSave;
            // When no .json record exists yet, the defaults are saved first, and then the record
            // is loaded.
            if (!File.Exists(Paths.DailyGift() + data.name + ".json"))
            {
                data = SaveAndLoad.SaveGiftScript(data);
            }
            data = SaveAndLoad.LoadGiftScript(data);
        }

        void Start()
        {
            StartWithDalay();
        }

        protected virtual void OnApplicationFocus(bool focus)
        {
            // Focus changes are handled only in the server-time mode.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (focus)
                {
                    this.StartWithDalay();
                }
                else
                {
                    // Stops pending startup routines before saving, so a routine can't refresh the
                    // display after focus is lost.
                    this.StopAllCoroutines();
                    data = SaveAndLoad.SaveGiftScript(data);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            data = SaveAndLoad.SaveGiftScript(data);
        }

        internal void StartWithDalay(Action callback)
        {
            // Only one startup routine runs at a time, because every coroutine on this behaviour
            // is stopped first.
            this.StopAllCoroutines();
            StartCoroutine(StartWithDelayRoutine(callback));
        }

        internal void StartWithDalay()
        {
            this.StopAllCoroutines();
            StartCoroutine(StartWithDelayRoutine());
        }


        IEnumerator StartWithDelayRoutine(Action _callback = null)
        {
            Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine");
            isStartProcessRunning = true;
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (!(Application.internetReachability == NetworkReachability.NotReachable))
                {
                    Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine1:" + GGManager.isLoginSuccess.ToString());
                    // Shows local UTC time while it waits for the login, so the display isn't
                    // empty.
                    if (!GGManager.isLoginSuccess)
                    {
                        SetCurrentServerTime(DateTime.UtcNow);
                    }
                    yield return new WaitWhile(() => timeManager.IsLoginIn() == false);
                    timeManager.ServerTime(SetCurrentServerTime);
                }
            }
            else if (PlayerGlobalSettings.Instance.CustomMenu < 1)
            {
                Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine--SetCurrentServerTime2");
                // Zero also turns on the custom menu before local time is used.
                if (PlayerGlobalSettings.Instance.CustomMenu == 0)
                {
                    CustomMenu.CustomMenuManager cm = FindObjectOfType<CustomMenu.CustomMenuManager>();
                    cm.Turn(true);
                }
                yield return null;
                SetCurrentServerTime(DateTime.UtcNow);
            }
            else
            {
                Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine2:" + transitions.isDailyReady(DateTime.UtcNow.Ticks, null).ToString());
                yield return null;
                if (transitions.isDailyReady(DateTime.UtcNow.Ticks, null) == true
                    && transitions.rewardComponent.data.nextGiftID > 0
                    )
                {
                    Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine--SetCurrentServerTime222");
                    // Because the current time passed in is now plus HoursToNextGift, the interval
                    // cancels out. The result is the number of seconds from now until
                    // lastGiftTime, so the click time lands back on the stored gift time without
                    // moving the gift index.
                    var time = GetSecondsLeft(DateTime.UtcNow.AddHours(HoursToNextGift).Ticks, data.lastGiftTime);
                    SetClickTime(DateTime.UtcNow.AddSeconds(time), false);
                }
                else
                {
                    Debug.Log("dbg--TimeDailyManager--StartWithDelayRoutine--SetCurrentServerTime3");
                    SetCurrentServerTime(DateTime.UtcNow);
                }
            }
            // This runs after every branch, so the display is always refreshed with local UTC
            // time, even after the server request.
            SetCurrentServerTime(DateTime.UtcNow);

            isStartProcessRunning = false;

            if (_callback != null)
            {
                _callback();
            }
        }

        private void SetClickTime(DateTime time, bool CountNextGiftID = true)
        {
            Debug.Log("dbg--TimeDailyManager--SetClickTime");
            data.lastGiftTime = (ulong)time.Ticks;
            // For 24 hours, the notification is set for CeilToInt(1440) = 1440 minutes.
            GlobalController.instance.gameSettings.notifications.ChestNotification(Mathf.CeilToInt(HoursToNextGift * 60f));
            if (CountNextGiftID)
            {
                // The index wraps around. With 5 gifts, IDs 0–3 step forward, while 4 or any
                // negative value goes back to 0.
                if (data.nextGiftID >= 0 && data.nextGiftID < transitions.rewardComponent.gifts.Count - 1)
                {
                    data.nextGiftID++;
                }
                else
                {
                    data.nextGiftID = 0;
                }
            }
            // Saves before refreshing, so the stored lastGiftTime matches the countdown that
            // follows.
            data = SaveAndLoad.SaveGiftScript(data);
            SetCurrentServerTime(time);
        }

        void TimerCallback()
        {
            transitions.EndCheckingForRoulette();
            transitions.rewardComponent.ActivateButton(transitions.rewardComponent.data.nextGiftID);
        }

        void SetCurrentServerTime(DateTime timeToSet)
        {
            Debug.Log("dbg--TimeDailyManager--SetCurrentServerTime");
            // If the gift isn't ready yet, a countdown starts from timeToSet toward lastGiftTime
            // plus HoursToNextGift, and TimerCallback activates the gift button when it ends. If
            // the gift is ready, the rewards are set up right away.
            if (transitions.isDailyReady(timeToSet.Ticks, transitions.ResetTimerAsset) == false)
            {
                transitions.SetCurrentTime(timeToSet);
                rewardTimer.StartTimer(
                       this,
                       timeToSet.Ticks,
                       data.lastGiftTime,
                       HoursToNextGift,
                       RewardTimer.TimeType.InHours,
                       TextForTimer, TimerCallback);
            }
            else
            {
                transitions.rewardComponent.SetupRewards(timeToSet);
            }
        }

        internal void Click(bool CountNextGiftID = true)
        {
            // Below the server-time mode, the click always uses the local UTC clock and always
            // moves to the next gift.
            if (PlayerGlobalSettings.Instance.CustomMenu < 5)
            {
                SetClickTime(DateTime.UtcNow, true);
                return;
            }

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                timeManager.ServerTime(time => SetClickTime(time, true));
            }
            else
            {
                // Without a connection the click isn't recorded, and the no-internet menu opens.
                gameSettingsMenu.OpenNoInternet();
            }
        }

        private float GetSecondsLeft(long _currentServerTime, ulong lastGiftTime)
        {
            // Gives the seconds left as the full interval minus the whole seconds since
            // lastGiftTime. For example, with 24 hours and 3600 seconds gone, it returns 86400 −
            // 3600 = 82800. The result goes negative once the interval has passed.
            return (((HoursToNextGift * 60f) * 60f) - ((_currentServerTime - (long)lastGiftTime) / TimeSpan.TicksPerSecond));
        }


    }
}
