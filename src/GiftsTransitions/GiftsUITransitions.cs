/*
 * Decides whether the menu shows the roulette button or an offer pack with a cooldown timer, opens
 * and closes the roulette panel, and keeps the last spin time on disk. A saved asset, loaded in
 * Awake, holds the last gift time and an index into the configured cooldown list. Each spin
 * advances that index and records the time: from the server when CustomMenu is 5 or more and the
 * network is reachable, and from the local UTC clock below that stage. When GG login has not
 * succeeded, readiness comes instead from a PlayerPrefs spin count and a local start time. Update
 * reacts to lost and regained connectivity together with the daily reward component, and
 * RouletteOff completes the step that moves CustomMenu from 4 to 5.
 */
using CustomMenu;
using DailyReward;
using Ragdoll.Menu;
using Ragdoll.Roulette;
using Server.Time;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace GiftsTransitions
{
    internal class GiftsUITransitions : MonoBehaviour
    {
        /// <summary>
        /// In-memory copy of the saved roulette asset. SaveGiftScript and LoadGiftScript return the
        /// instance to keep, and it is always stored back here.
        /// </summary>
        private RoulletteTimeAsset data;
        [SerializeField]
        internal Menu mainMenu;
        [SerializeField]
        internal PackTransition packTransition;
        [SerializeField]
        internal DailyRewardComponent rewardComponent;
        [SerializeField]
        private Roulette roulette;
        [SerializeField]
        private Text timer;
        [SerializeField]
        private RouletteTimes times;
        [SerializeField]
        private GameObject slidePlane;
        [SerializeField]
        private Button rouletteButton;
        [SerializeField]
        private Image rouletteTimerHolder;
        [SerializeField]
        internal GameObject ConnectionAnimation;
        [SerializeField]
        internal GameSettingsMenu gameSettingsMenu;
        /// <summary>
        /// Trigger hashes are computed once and fired on the roulette's Animator when the panel
        /// opens and closes.
        /// </summary>
        private readonly int hashAct = Animator.StringToHash("Activate");
        private readonly int hashDeact = Animator.StringToHash("Deactivate");
        private Animator currentAnimator;
        Server.Time.TimeManager timeManager = new Server.Time.TimeManager();
        RewardReadiness rewardReadiness = new RewardReadiness();
        RewardTimer rewardTimer = new RewardTimer();
        /// <summary>
        /// True from the second frame of RouletteOn until RouletteOff runs.
        /// </summary>
        internal bool isRouletteActive;
        /// <summary>
        /// Set once the offline state has been handled in Update, so that handling runs once per
        /// loss of connection. Callback clears it after login.
        /// </summary>
        private bool isShown = false;
        public float intervalTime;
        private float startTime;
        /// <summary>
        /// Turns both dates' ticks into TimeSpans, takes the absolute gap and truncates it to whole
        /// minutes. For example, 10:00:00 and 10:02:59 give 2 in either order.
        /// </summary>
        public int GetSubMinutes(DateTime startTimer, DateTime endTimer)
        {

            TimeSpan startTime = new TimeSpan(startTimer.Ticks);
            TimeSpan endTime = new TimeSpan(endTimer.Ticks);
            TimeSpan gapTime = endTime.Subtract(startTime);
            gapTime = gapTime.Duration();
            return (int)gapTime.TotalMinutes;
        }
        /// <summary>
        /// The asset must be loaded here before any other method reads data.
        /// </summary>
        void Awake()
        {
            CreateAsset();
            currentAnimator = roulette.GetComponent<Animator>();
        }

        void Start()
        {
            StartCoroutine(StartWithDelay());
            // Unsubscribed in OnDestroy.
            Pack.onBuyPack += OnBuyPack;
        }
        /// <summary>
        /// Stops every coroutine started on this component, then restarts the daily reward's
        /// delayed start.
        /// </summary>
        private void OnBuyPack()
        {
            StopAllCoroutines();
            rewardComponent.StartWithDalay();
        }
        /// <summary>
        /// At stage 5 or more with a network, waits until timeManager reports login. Otherwise it
        /// waits one frame. Only stage 3 then turns on the custom menu manager.
        /// </summary>
        private IEnumerator StartWithDelay()
        {
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    yield return new WaitWhile(() => !timeManager.IsLoginIn());
                }
                else
                {
                    yield return null;
                }
            }
            else
            {
                yield return null;
            }
            if (PlayerGlobalSettings.Instance.CustomMenu == 3)
            {
                FindObjectOfType<CustomMenuManager>().Turn(true);
            }
        }
        /// <summary>
        /// When focus is lost at stage 5 or more, coroutines stop and the asset is saved, so the
        /// timing survives a suspended app.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus)
                return;

            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                StopAllCoroutines();
                data = SaveAndLoad.SaveGiftScript(data);
            }
        }

        /// <summary>
        /// Creates a hidden ScriptableObject that is not saved with the scene. If no JSON named
        /// after it exists yet, the defaults are saved first so the load that follows has a file to
        /// read.
        /// </summary>
        void CreateAsset()
        {
            data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
            data.name = "LastRoulleteGiftAsset";
            data.hideFlags = HideFlags.HideAndDontSave;
            if (!System.IO.File.Exists(Paths.RouletteTimeAssetPath() + data.name + ".json"))
            {
                data = SaveAndLoad.SaveGiftScript(data);
            }
            data = SaveAndLoad.LoadGiftScript(data);
        }

        /// <summary>
        /// Hides the pack and timer, hides the button and drops its listeners, then persists the
        /// asset.
        /// </summary>
        internal void EndCheckingForRoulette()
        {
            HidePack();
            rouletteButton.gameObject.SetActive(false);
            rouletteButton.onClick.RemoveAllListeners();
            data = SaveAndLoad.SaveGiftScript(data);
        }

        void OnDestroy()
        {
            data = SaveAndLoad.SaveGiftScript(data);
            Pack.onBuyPack -= OnBuyPack;
        }

        /// <summary>
        /// The else branch runs only at stage 5 or more, with isShown false and no network. Once
        /// isShown is set and the network returns, the daily reward is restarted with Callback on
        /// each frame until its start process reports running.
        /// </summary>
        void Update()
        {
            if (PlayerGlobalSettings.Instance.CustomMenu < 5 || isShown || Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (PlayerGlobalSettings.Instance.CustomMenu >= 5 && isShown && Application.internetReachability != NetworkReachability.NotReachable && !rewardComponent.isStartProcessRunning)
                {
                    rewardComponent.StartWithDalay(Callback);
                }
                return;
            }
            else
            {
                // Stops pending timers and server waits before the roulette and daily reward UI is
                // shut down for offline play.
                StopAllCoroutines();
                EndCheckingForRoulette();
                rewardComponent.DisableButtonAndEndChecking();
                isShown = true;
            }
        }

        /// <summary>
        /// Runs only when login succeeded. It clears isShown so a later loss of connection is
        /// handled again, and hides the connection animation if one is assigned.
        /// </summary>
        private void Callback()
        {
            if (timeManager.IsLoginIn())
            {
                isShown = false;

                if (ConnectionAnimation == null) { return; }
                ConnectionAnimation.SetActive(false);
            }

        }

        /// <summary>
        /// When the roulette is not ready, it shows the pack and starts the countdown. When it is
        /// ready, it shows the button instead.
        /// </summary>
        internal void SetCurrentTime(DateTime timeToSet)
        {
            Debug.Log("mira--GiftsUITransitions--SetCurrentTime" + isReadyRoulette(timeToSet.Ticks));
            if (!isReadyRoulette(timeToSet.Ticks))
            {
                ShowPack();
                StartTimer(timeToSet);
            }
            else
            {
                ActivateRouletteButton();
            }
        }

        /// <summary>
        /// Moves nextID forward but stops at the last list index. With 3 entries nextID goes 0→1→2
        /// and then stays at 2, and a negative nextID is left unchanged. The time is then stamped
        /// and saved, and the countdown restarts.
        /// </summary>
        private void TimeRegistration(DateTime timeToReg)
        {
            if (data.nextID >= 0 && data.nextID < (times.rouletteTimes.Count - 1))
            {
                ++data.nextID;
            }
            data.currentUsedTimeID = data.nextID;
            data.lastGiftTime = (ulong)timeToReg.Ticks;
            data = SaveAndLoad.SaveGiftScript(data);
            StopAllCoroutines();
            StartTimer(timeToReg);
        }

        /// <summary>
        /// Shows the pack only when neither the daily reward nor the roulette is ready.
        /// ResetTimerAsset is passed as the callback of the daily check.
        /// </summary>
        void StartTimer(DateTime serverTime)
        {
            Debug.Log("mira--GiftsUITransitions--StartTimer");
            if (!isDailyReady(serverTime.Ticks, ResetTimerAsset) && !isReadyRoulette(serverTime.Ticks))
            {
                ShowPack();
            }
            rouletteButton.gameObject.SetActive(false);
            var rouletteCooldown = times.rouletteTimes[data.currentUsedTimeID].timeInMinutes;
            // The notification delay is the cooldown rounded up to whole minutes, so 2.5 becomes
            // 3.
            GlobalController.instance.gameSettings.notifications.RouletteReady(Mathf.CeilToInt(rouletteCooldown));
            // The countdown runs only after a successful login. When it finishes it calls
            // ActivateRouletteButton.
            if (GGManager.isLoginSuccess)
            {
                rewardTimer.StartTimer(this, serverTime.Ticks, data.lastGiftTime, rouletteCooldown, RewardTimer.TimeType.InMinutes, timer, ActivateRouletteButton);
            }
        }
        /// <summary>
        /// Checks the daily reward's own last gift time against its cooldown in hours.
        /// </summary>
        internal bool isDailyReady(long timeToCheck, Action OnReadyCallback = null)
        {
            return rewardReadiness.isReady(timeToCheck, rewardComponent.data.lastGiftTime, rewardComponent.HoursToNextGift, RewardReadiness.TimeType.InHours, OnReadyCallback);
        }

        /// <summary>
        /// Without login, once the PlayerPrefs spin count reaches 2, readiness uses the local clock
        /// instead of the asset. In every other case it falls through to the asset-based check with
        /// the current time ID.
        /// </summary>
        internal bool isReadyRoulette(long timeToCheck)
        {
            if (!GGManager.isLoginSuccess)
            {
                if (PlayerPrefs.HasKey("RolleteTime"))
                {
                    Debug.Log("mira--点击奖励的次数：" + PlayerPrefs.GetInt("RolleteTime"));
                    if (PlayerPrefs.GetInt("RolleteTime") >= 2)
                    {
                        // A missing start time is set to now, so the first check sees 0 minutes
                        // elapsed.
                        if (!PlayerPrefs.HasKey("StartTime"))
                        {
                            PlayerPrefs.SetString("StartTime", DateTime.Now.ToString());
                        }
                        int spinCount = PlayerPrefs.GetInt("RolleteTime");
                        // Parses the string written by DateTime.Now.ToString(), using the current
                        // culture.
                        var lastuseTime = Convert.ToDateTime(PlayerPrefs.GetString("StartTime"));
                        var nowTime = DateTime.Now;
                        int timeIndex = PlayerPrefs.GetInt("RolleteTime");
                        // The spin count selects the cooldown and is clamped to the last entry. A
                        // count of 5 with 3 entries uses index 2. The roulette is ready when the
                        // whole minutes elapsed reach that cooldown.
                        if (timeIndex >= times.rouletteTimes.Count)
                        {
                            timeIndex = times.rouletteTimes.Count - 1;
                        }
                        var cooldownMinutes = times.rouletteTimes[timeIndex].timeInMinutes;
                        Debug.Log("mira--GiftsUITransitions--isReadyRoulette:" + timeToCheck + "上次时间：" + lastuseTime + "分钟数：" + spinCount + "领取奖励间隔是：" + cooldownMinutes + "间隔" + GetSubMinutes(lastuseTime, nowTime) + "是否可以：" + (GetSubMinutes(lastuseTime, nowTime) >= cooldownMinutes));
                        return GetSubMinutes(lastuseTime, nowTime) >= cooldownMinutes;
                    }
                }
            }

            Debug.Log("mira--GiftsUITransitions--isReadyRoulette:" + timeToCheck + "上次时间：" + data.lastGiftTime + "分钟数：" + times.rouletteTimes[data.currentUsedTimeID].timeInMinutes + "身份是：" + data.currentUsedTimeID + "是否可以：" + rewardReadiness.isReady(timeToCheck, data.lastGiftTime, times.rouletteTimes[data.currentUsedTimeID].timeInMinutes, RewardReadiness.TimeType.InMinutes, null) + "次数是：" + PlayerPrefs.GetInt("RolleteTime"));
            return rewardReadiness.isReady(timeToCheck, data.lastGiftTime, times.rouletteTimes[data.currentUsedTimeID].timeInMinutes, RewardReadiness.TimeType.InMinutes, null);
        }

        /// <summary>
        /// Recreates the asset if needed, then zeroes the ID and last gift time.
        /// ActivateRouletteButton is then followed by EndCheckingForRoulette, which hides the
        /// button again and saves the reset values.
        /// </summary>
        internal void ResetTimerAsset()
        {
            if (data == null)
            {
                CreateAsset();
            }
            data.currentUsedTimeID = 0;
            data.lastGiftTime = 0;
            Debug.Log("mira--GiftsUITransitions--ResetTimerAsset");

            ActivateRouletteButton();
            EndCheckingForRoulette();
        }

        /// <summary>
        /// At stage 5 or more the time comes from the server through a callback, and nothing is
        /// registered while offline. Below stage 5 the local UTC time is used at once.
        /// </summary>
        internal void TimeRegistration()
        {
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    timeManager.ServerTime(TimeRegistration);
                }
            }
            else
            {
                TimeRegistration(DateTime.UtcNow);
            }
        }
        /// <summary>
        /// Clears the old listeners before adding the new one, so a click opens the roulette only
        /// once.
        /// </summary>
        private void ActivateRouletteButton()
        {
            Debug.Log("mira--GiftsUITransitions--ActivateRouletteButton转盘按钮显示");
            HidePack();
            rouletteButton.gameObject.SetActive(true);
            rouletteButton.onClick.RemoveAllListeners();
            rouletteButton.onClick.AddListener(() => ActivateSlidePlane(true));
        }

        /// <summary>
        /// True opens the roulette and false closes it. Opening at stage 5 or more while offline
        /// shows the no-internet menu and returns before isBannerActive changes.
        /// </summary>
        internal void ActivateSlidePlane(bool isActivate)
        {
            if (isActivate)
            {
                if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        gameSettingsMenu.OpenNoInternet();
                        return;
                    }
                }
                roulette.table.AwakeTable(this);
                rouletteButton.gameObject.SetActive(false);
                rouletteButton.onClick.RemoveAllListeners();
                StartCoroutine(RouletteOn());
                // slidePlane is switched off and on again so it is re-enabled even when it is
                // already active.
                slidePlane.SetActive(false);
                AudioManager.instance.SlidePlane();
                slidePlane.SetActive(true);
            }
            else if (!isActivate)
            {
                rouletteButton.gameObject.SetActive(false);
                // Restores interactable, which RouletteOn turned off.
                rouletteButton.interactable = true;
                rouletteButton.onClick.RemoveAllListeners();
                slidePlane.SetActive(false);
                AudioManager.instance.SlidePlane();
                slidePlane.SetActive(true);
                currentAnimator.SetTrigger(hashDeact);
                StartCoroutine(RouletteOff());
            }

            roulette.isBannerActive = isActivate;
        }

        /// <summary>
        /// Steps are spread across frames. The flag, menu slide-outs and Activate trigger run
        /// first, the spin runs a frame later, and time registration, which starts the next
        /// cooldown, runs a frame after that.
        /// </summary>
        private IEnumerator RouletteOn()
        {
            yield return null;
            isRouletteActive = true;
            rouletteButton.interactable = false;
            rouletteButton.onClick.RemoveAllListeners();

            if (!mainMenu.IsStoreActive())
            {
                mainMenu.Settings.SlideOut();
            }
            else
            {
                mainMenu.characterStoreBackButton.SlideOut();
            }
            mainMenu.Quests.SlideOut();
            mainMenu.Achievements.SlideOut();

            currentAnimator.SetTrigger(hashAct);

            yield return null;
            roulette.Spine();

            yield return null;
            TimeRegistration();

        }

        /// <summary>
        /// Without login, each close counts a spin in PlayerPrefs. Then the start time is stamped,
        /// the prefs are saved, and the button-or-pack state is recomputed with SetCurrentTime.
        /// </summary>
        private IEnumerator RouletteOff()
        {
            Debug.Log("mira--GiftsUITransitions--RouletteOff:" + data.currentUsedTimeID);
            if (!GGManager.isLoginSuccess)
            {
                if (!PlayerPrefs.HasKey("RolleteTime"))
                {
                    // Stores currentUsedTimeID before the post-increment. An ID of 0 stores 0 and
                    // leaves the ID at 1.
                    PlayerPrefs.SetInt("RolleteTime", data.currentUsedTimeID++);
                    if (GGManager.notFirstInGame == false)
                    {
                        GGManager.notFirstInGame = true;
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("RolleteTime", PlayerPrefs.GetInt("RolleteTime") + 1);
                    if (GGManager.notFirstInGame == false)
                    {
                        // On the first close of a session with the tutorial flag set, the count is
                        // forced to 1.
                        if (GGManager.isTutorial)
                        {
                            Debug.Log("mira--中间引导没有结束后退出游戏再次进入游戏点击次数为非1");
                            PlayerPrefs.SetInt("RolleteTime", 1);
                        }
                        GGManager.notFirstInGame = true;
                    }
                }
                PlayerPrefs.SetString("StartTime", DateTime.Now.ToString());
                PlayerPrefs.Save();
                SetCurrentTime(DateTime.UtcNow);
            }

            isRouletteActive = false;

            if (!mainMenu.IsStoreActive())
            {
                mainMenu.Settings.SlideIn();
            }
            else
            {
                mainMenu.characterStoreBackButton.SlideIn();
            }
            mainMenu.Quests.SlideIn();
            mainMenu.Achievements.SlideIn();

            // The stage 4 completion below runs two seconds after the menus slide back in.
            yield return new WaitForSeconds(2f);

            // At stage 4, closing the roulette moves the stage to 5 and saves it. It then
            // refreshes the settings buttons, logs the tutorial step, plays the energy effect and
            // shows the starter banner and pack.
            if (PlayerGlobalSettings.Instance.CustomMenu == 4)
            {
                PlayerGlobalSettings.Instance.CustomMenu++;
                PlayerGlobalSettings.Instance.SaveToDefaultPath();
                gameSettingsMenu.SetButtons();

                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(-2);

                FindObjectOfType<Menu>().EnergyUIHandler();
                FindObjectOfType<EnergyHandler>().PlayEffect();

                packTransition.ShowStarterBanner(true);
                ShowPack();
                packTransition.ShowStarterBanner();
            }
        }

        /// <summary>
        /// The starter pack takes priority over the master pack. Showing either one hides the timer
        /// holder, and the timer holder appears only when neither applies.
        /// </summary>
        private void ShowPack()
        {
            Debug.Log("mira--GiftsUITransitions--ShowPack");
            if (packTransition.IsStarter())
            {
                packTransition.ShowStarter();
                rouletteTimerHolder.gameObject.SetActive(false);

                return;
            }
            else if (packTransition.IsMaster())
            {
                packTransition.ShowMaster();
                rouletteTimerHolder.gameObject.SetActive(false);

                return;
            }
            rouletteTimerHolder.gameObject.SetActive(true);

        }

        /// <summary>
        /// Only the pack type that applies is hidden, and the timer holder is hidden in every
        /// branch.
        /// </summary>
        private void HidePack()
        {
            if (packTransition.IsStarter())
            {
                packTransition.HideStarter();
                rouletteTimerHolder.gameObject.SetActive(false);

                return;
            }
            else if (packTransition.IsMaster())
            {
                packTransition.HideMaster();
                rouletteTimerHolder.gameObject.SetActive(false);

                return;
            }
            rouletteTimerHolder.gameObject.SetActive(false);

        }
    }
}
