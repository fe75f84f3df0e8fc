/*
 * Runs the end of a round and of a whole match: it takes win and lose messages, slows time, shows
 * the results screen, records stats and ads, pays out coins and picks the next scene. Messenger
 * messages drive the flow in this order: YouWin or YouLose, then ChangeTimeScale or an immediate
 * ShowGameOver, then "slideStart" and "slideMiddle", then ChestOpen, then "gameOverSW" to reveal
 * the claim buttons, then Claim or Claim2, and finally CloseChestBanner. Round scores live in
 * PlayerGlobalSettings.matchData, and the first side to reach two round wins ends the match.
 * Online, round results travel through RPCs and restart readiness through a cached Photon event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using ExitGames.Client.Photon;
using Photon.Pun;
using Anima2D;
using Cinemachine;
using Ragdoll.Offers;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using Server.Time;
using Utility;
using Managers;
using VoxelBusters.NativePlugins;
using Random = UnityEngine.Random;
using Target = Ragdoll.Targets.Target;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Photon.Realtime;

public class ResultsHandler : BaseViewPresenter, IOnEventCallback
{
	#region EVENTS_DELEGATES

	#region HomePressed

	/// <summary>
	/// Raised from ExitGame before any disconnect or fade, so listeners react while the scene is
	/// still alive.
	/// </summary>
	public event System.Action HomePressed = delegate { };

	#endregion

	#endregion

	public Animator endAnim;

	public FaderToLevel fader;

	public Image screenshotThumb;

	public Camera gameCam;

	public Canvas settingsCanvas;

	public GameObject[] suddenDeath;

	public PostProcessLayer ppLayer;

	public PostProcessVolume ppVolume;

	/// <summary>
	/// ppEnableTime is the fade-in time for the sudden-death post-processing, timeScaleTime is the
	/// time ChangeTimeScale takes to ease into endTimeScale, and endTimeScale is the slowed speed
	/// it holds for two real seconds.
	/// </summary>
	public float
		ppEnableTime,
		timeScaleTime,
		endTimeScale;

	public AchievementList achievements;

	public CoinsHandler coinsHandle;

	public HealthDamageManager hdm;

	public EnergyHandler timeChecker;

	public RankBadge		rankBadge;

	public UISetup
		winUI,
		loseUI;

	public Image[]
		UIBG;

	public Image
		UIheader,
		UIplatform;

	public Transform auraPos;
	public GameObject gameSettings;
	public GameSettingsMenu settingsScript;

	[Header("Char Setup")]
	public Transform charPosition;

	public float yOffset;
	public GameObject[] characters;
	public RuntimeAnimatorController girlAnimCon, manAnimCon;

	[Header("UI setup")]
	public GameObject sideButtons;

	public Canvas inputCanvas;
	public Canvas
		HUDCanvas,
		emotesCanvas;

	public GameObject slidePanel;

	public Text
		pointsNum,
		underCoinsPoints;

	public Camera endGameCamera;

	public CinemachineVirtualCamera deathCam;

	public Canvas gameOverCanvas;

	public GameObject chest;

	public GameObject coins;

	public Text rightPanelСoinsText;

	public Text mpStatusText;

	public Button mainBut;

	public Button nextButton;

	[Header("Chest Banner")]
	public GameObject chestBanChest;
	public SLayout chestBanner;
	public GameObject buttons;

	public Button chestOpenButton;

	public Button
		claimButton,
		claim2Button;

	public ParticleSystem addCoins;

	public GameObject Packs;

	/// <summary>
	/// Created in Start from the Packs prefab only when one is assigned, so it can be null.
	/// </summary>
	private PackTransition transition;

	/// <summary>
	/// Points from the current round, stored by SetResultsNumbers and reused by both claim paths.
	/// </summary>
	private int currentPoints;

	/// <summary>
	/// Actor numbers that have sent the restart event (code 0). A restart starts only once it holds
	/// two entries.
	/// </summary>
	private readonly List<int>	readyRestart = new List<int>();

	/// <summary>
	/// Set by the first win or lose message so later ones are ignored. Once set, it also freezes
	/// the round timer and death-cam retargeting.
	/// </summary>
	internal bool gameOver;

	private Animator anim;

	/// <summary>
	/// Chooses the lose UI, lose audio, the gameplay screenshot and the energy penalty. It is set
	/// only by YouLoseReal.
	/// </summary>
	private bool lose;

	private SLayout[] buttonsS;

	private SLayout[] chestBannerS;

	/// <summary>
	/// Index into pvpLevels.sceneNames. It stays -1 until a valid index arrives, and only the
	/// master client sends one.
	/// </summary>
	private int nextLevel = -1;

	private MultiplayerManager mm;

	/// <summary>
	/// Set by the "startSpawn" message. While it is true and the game is not over, Update adds
	/// frame time to the round timer.
	/// </summary>
	private bool startTimer;

	private float time;

	/// <summary>
	/// Actor numbers from AddWinCount calls this round. Online, the match check waits until both
	/// players have reported.
	/// </summary>
	private readonly List<int> updatedList = new List<int>();

	private bool sudDeath;

	/// <summary>
	/// True once someone has reached two round wins. OnSlideMiddle then shows results instead of
	/// reloading the round.
	/// </summary>
	private bool isLastRound;

	private GameObject death;

	/// <summary>
	/// True when the opponent disconnected or the PvP session is offline. It sends OnSlideMiddle to
	/// results and Next to "Load".
	/// </summary>
	private bool otherLeft;

	[SerializeField]
	bool							useTimer				= true;
	[SerializeField]
	UpgradesMenu					upgrades;
	[SerializeField]
	GameSettingsMenu				gameSettingsMenu;
	CustomOffer						offer;

	/// <summary>
	/// Static, so it is raised from Start before this instance can affect it. True means matchData
	/// already holds an entry for the opponent's key 2.
	/// </summary>
	internal static OnLastRound				onLastRoundEvent;

	/// <summary>
	/// Makes OnShockwaveStop run only once per scene, and allows Escape to claim only after the
	/// buttons are shown.
	/// </summary>
	bool							shockwaveStopped;
	/// <summary>
	/// Set when the chest banner fade finishes. Until then Escape does not exit the game.
	/// </summary>
	bool							afterChest;
	bool							timeScaleChanging;

	/// <summary>
	/// True while a win video plays. AfterAds sets it back to false.
	/// </summary>
	internal bool					showingAds;

	[SerializeField]
	Text							timerText;

	#region Unity_Methods
	private void Start()
	{
		if (Packs != null)
		{
			// The pack transition is placed on the game-over canvas and renders through the same
			// world camera, so it lines up with the results UI.
			transition = Instantiate(Packs, gameOverCanvas.transform.position, gameOverCanvas.transform.rotation).GetComponent<PackTransition>();
			transition.GetComponent<Canvas>().worldCamera = gameOverCanvas.worldCamera;
		}

		offer = FindObjectOfType<CustomOffer>();
		settingsCanvas.worldCamera = gameCam;
		DisableObjects();
		// These SLayout lists are cached once here because the fade animations in OnShockwaveStop,
		// ChestOpen and CloseChestBanner walk them later.
		buttonsS = buttons.GetComponentsInChildren<SLayout>();
		chestBannerS = chestBanner.GetComponentsInChildren<SLayout>();

		mm = GetComponent<MultiplayerManager>();

		// чтобы в оффлайне при открытии сцены учитывались портфели игроков а не только при смерти
		if (!PhotonNetwork.IsConnected)// single and bot
		{
			if (PlayerGlobalSettings.Instance.matchData != null && PlayerGlobalSettings.Instance.matchData.Count > 0)
			{
				if (PlayerGlobalSettings.Instance.matchData.ContainsKey(2))
				{
					if (onLastRoundEvent != null)
						onLastRoundEvent(true);
				}
				else
				{
					if (onLastRoundEvent != null)
						onLastRoundEvent(false);
				}
			}
			else
			{
				if (onLastRoundEvent != null)
					onLastRoundEvent(false);
			}
		}
	}

	/// <summary>
	/// Puts the results UI in its hidden starting state. The multiplayer status text is disabled
	/// offline, and post-processing stays off until sudden death.
	/// </summary>
	private void DisableObjects()
	{
		if (!PhotonNetwork.IsConnected)
			mpStatusText.enabled = false;
		ppLayer.enabled = false;
		time = 0;
		buttons.SetActive(false);
		chestBanner.gameObject.SetActive(false);
		endGameCamera.gameObject.SetActive(false);
		slidePanel.gameObject.SetActive(false);
		gameOverCanvas.gameObject.SetActive(false);
		coins.SetActive(false);
		sideButtons.SetActive(false);

		if (SceneManager.GetActiveScene().name != "Tutorial_3.2")
			SetButtons(true, true);
		else
			SetButtons(false, false);
	}

	/// <summary>
	/// Hides gameplay input and moves the settings canvas, and the offer canvas when present, onto
	/// the end-game camera so they draw over the results view.
	/// </summary>
	private void ShowGameOver()
	{
		GGManager.Log("ResultsHandler ShowGameOver");

		ClearScreenAndShowDeath();
		endGameCamera.gameObject.SetActive(true);
		settingsCanvas.worldCamera = endGameCamera;
		slidePanel.SetActive(true);
		if (CustomOffer.instance != null)
			CustomOffer.instance.current.worldCamera = endGameCamera;
	}

	/// <summary>
	/// Each canvas is optional and is toggled only when assigned.
	/// </summary>
	public void SetCanvases(bool b)
	{
		if (inputCanvas != null)
			inputCanvas.gameObject.SetActive(b);
		if (HUDCanvas != null)
			HUDCanvas.gameObject.SetActive(b);
		if (emotesCanvas != null)
			emotesCanvas.gameObject.SetActive(b);
	}

	/// <summary>
	/// Stops play so nothing changes behind the results: HUD canvases go off, every InputManager
	/// loses control, and gun spawners and waypoint movers are disabled.
	/// </summary>
	private void ClearScreenAndShowDeath()
	{
		SetCanvases(false);
		if (mm != null)
			mm.inputBlocker.SetActive(false);

		InputManager[] im = FindObjectsOfType<InputManager>();
		foreach (InputManager i in im)
			i.disableControls = true;

		GunSpawner[] gs = FindObjectsOfType<GunSpawner>();
		foreach (GunSpawner g in gs)
			g.enabled = false;

		WaypointMover[] wm = FindObjectsOfType<WaypointMover>();
		foreach (WaypointMover w in wm)
			w.enabled = false;
	}

	/// <summary>
	/// Runs when the "slideMiddle" message arrives and picks the next step. The two scripted
	/// tutorials fade to their next scene. A final round, a tutorial, or an opponent who left opens
	/// the results screen. Any other round reloads for the next round: online it goes through
	/// "MultiReset" with lastLevel saved, and offline it reloads the same scene.
	/// </summary>
	private void OnSlideMiddle()
	{
		AudioManager a = AudioManager.instance;
		if (a != null)
			a.StopDrums();
		if (SceneManager.GetActiveScene().name == "Tutorial 1")
		{
			endAnim.enabled = false;

			AnalyticsModuleManager am = AnalyticsModuleManager.instance;
			if (am != null)
				am.devToDev.LogTutorialStep((int)TutorialSteps.finishTutorialGame);

			FadeToLevel("Tutorial 2");
		}
		else if (SceneManager.GetActiveScene().name == "Tutorial_3.1")
		{
			endAnim.enabled = false;

			AnalyticsModuleManager am = AnalyticsModuleManager.instance;
			if (am != null)
				am.devToDev.LogTutorialStep((int)TutorialSteps.finishTutorialRouletteGame);

			FadeToLevel("Tutorial_3.2");
		}
		else if (isLastRound || hdm.tutorial || otherLeft)
		{
			// On the results branch, coroutines such as the slow-motion or post-processing fade
			// are stopped, and the death camera is detached so it no longer tracks a body.
			SetAds();
			StopAllCoroutines();
			ppLayer.enabled = false;
			if (deathCam != null)
				deathCam.m_Follow = null;

			if (!hdm.tutorial)
			{
				// Energy is brought up to date before a loss takes one unit, so the penalty
				// applies to the current total.
				timeChecker.UpdateEnergyTillNow(false);
				timeChecker.onUpdate = true;
				if (lose)
					SetLoseEnergy();
			}

			if (hdm.tutorial)
			{
				SkipButton sb = FindObjectOfType<SkipButton>();
				if (sb != null)
					sb.gameObject.SetActive(false);
			}
			// Targets, guns and any sudden-death object are hidden so they do not show behind the
			// results canvas.
			Target[] t = FindObjectsOfType<Target>();
			foreach (Target g in t)
				g.gameObject.SetActive(false);

			GunController[] gc = FindObjectsOfType<GunController>();
			foreach (GunController g in gc)
				g.gameObject.SetActive(false);

			if (death != null)
				death.SetActive(false);

			// A loss shows the gameplay capture and a win shows the screenshot capture. If that
			// capture is missing, the thumbnail is hidden instead of left empty.
			if (lose)
			{
				AudioManager.instance.MuteBgAndPlaySound(AudioManager.instance.audioFiles.loseAudio);
				if (GlobalController.instance.screenshot.GetGameplayScreen() != null)
					screenshotThumb.sprite = Sprite.Create(GlobalController.instance.screenshot.GetGameplayScreen(),
					                                       new Rect(0.0f, 0.0f, GlobalController.instance.screenshot.GetGameplayScreen().width,
					                                                GlobalController.instance.screenshot.GetGameplayScreen().height),
					                                       new Vector2(0.5f, 0.5f));
				else
					screenshotThumb.gameObject.SetActive(false);
			}
			else
			{
				AudioManager.instance.CrossfadeBgAudio(AudioManager.instance.audioFiles.winAudio);
				if (GlobalController.instance.screenshot.GetScreenshot() != null)
					screenshotThumb.sprite = Sprite.Create(GlobalController.instance.screenshot.GetScreenshot(),
					                                       new Rect(0.0f, 0.0f, GlobalController.instance.screenshot.GetScreenshot().width,
					                                                GlobalController.instance.screenshot.GetScreenshot().height),
					                                       new Vector2(0.5f, 0.5f));
				else
					screenshotThumb.gameObject.SetActive(false);
			}

			gameOverCanvas.gameObject.SetActive(true);
			sideButtons.SetActive(true);
			SetStats();
			// SetStats runs before ChestOpen, so rank and statistics are recorded before the coin
			// totals appear.
			ChestOpen();
		}
		else
		{
			if (PhotonNetwork.IsConnected)
			{
				PlayerGlobalSettings.Instance.lastLevel = SceneManager.GetActiveScene().name;
				FadeToLevel("MultiReset", true, true);
				endAnim.enabled = false;
			}
			else
			{
				FadeToLevel(SceneManager.GetActiveScene().name);
				endAnim.enabled = false;
			}
		}
	}

	/// <summary>
	/// Shows the banner, then counts toward an interstitial win video. Tutorial scenes stop after
	/// the banner. The first five calls only raise WinCountForAds. After that, each PvE win adds
	/// one and a video plays at 8 or more. AfterAds resets the count to 5, so the next video comes
	/// after three more wins (6, 7, 8). PvP wins use their own counter, reset to 0, so they need
	/// four wins. Either video plays only when no offer has been shown on this game-over.
	/// </summary>
	private void SetAds()
	{
		if (AdsModel.Instance != null)
			AdsModel.Instance.ShowBanner(true);

		if (SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
			return;

		// In bot games the offer system is told whether this result was a loss.
		if (StaticSettings.IsThisGameThisBot)
		{
			CustomOffer c = CustomOffer.instance;
			if (c != null)
				c.LoosesCounting(lose);
		}
		PlayerGlobalSettings p = PlayerGlobalSettings.Instance;
		if (p != null && p.WinCountForAds < 5)
			PlayerGlobalSettings.Instance.WinCountForAds++;
		else
		{
			if (!lose)
			{
				if (!PlayerGlobalSettings.Instance.isFromPvp)
				{
					PlayerGlobalSettings.Instance.WinCountForAds++;
					if (PlayerGlobalSettings.Instance != null && PlayerGlobalSettings.Instance.WinCountForAds >= 8 &&
					    CustomOffer.instance != null && !CustomOffer.instance.IsAnyOffersInThisGameOver())
					{
						System.Action action = () =>
						                       {
							                       AfterAds();
						                       };
						showingAds = true;
						if (AdsModel.Instance != null)
							AdsModel.Instance.ShowUnityWinVideo(action);
					}
				}
				else
				{
					PlayerGlobalSettings.Instance.WinCountForAdsPvP++;
					if (PlayerGlobalSettings.Instance != null && PlayerGlobalSettings.Instance.WinCountForAdsPvP >= 4 &&
					    CustomOffer.instance != null && !CustomOffer.instance.IsAnyOffersInThisGameOver())
					{
						System.Action action = () =>
						                       {
							                       AfterAds();
						                       };
						showingAds = true;
						if (AdsModel.Instance != null)
							AdsModel.Instance.ShowUnityWinVideo(action);
					}
				}
			}
		}

		if (PlayerGlobalSettings.Instance == null) return;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();
	}

	/// <summary>
	/// Runs when the win video ends. Both ad counters go back to their post-video values and are
	/// saved.
	/// </summary>
	private void AfterAds()
	{
		showingAds = false;
		PlayerGlobalSettings.Instance.WinCountForAds = 5;
		PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
		if (PlayerGlobalSettings.Instance == null) return;
		PlayerGlobalSettings.Instance.SaveToDefaultPath();
	}

	/// <summary>
	/// Records the end of a match. Tutorials only mark tutorial progress. Real matches update daily
	/// quests, local stats, the levels and settings played, rank, wins and losses, and analytics,
	/// then upload everything. A flawless quest counts when the player's health is still 100 or
	/// more.
	/// </summary>
	private void SetStats()
	{
		if (hdm.tutorial)
		{
			if (SceneManager.GetActiveScene().name == "Tutorial 2")
			{
				PlayerGlobalSettings.Instance.TutorialsFinished = 1;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
			}
			else if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
			{
				PlayFabStats.instance.SetTutorialAchievement(2, true);
				PlayerGlobalSettings.Instance.TutorialsFinished = 2;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
				PlayFabStats.instance.SetUserAchievementData();
			}
		}
		else
		{
			DailyQuestData.Instance.AddStatistic(DailyStatName.gamesPlayed, 1);
			DailyQuestData.Instance.AddStatistic(DailyStatName.levelPlayed, SceneManager.GetActiveScene().buildIndex.ToString());
			if (hdm.GetCurrentPlayerHealth() >= 100)
				DailyQuestData.Instance.AddStatistic(DailyStatName.flawless, 1);

			// winStreak goes up on every finished non-tutorial match here, whatever the result.
			PlayFabStats.instance.IncrementLocalStat(StatName.winStreak, 1);

			// Build indices and level settings are added only once, so these lists act as sets of
			// everything played so far.
			if (!PlayFabStats.instance.dataAsset.customAchievementData.levelsPlayed.Contains(SceneManager.GetActiveScene().buildIndex))
				PlayFabStats.instance.dataAsset.customAchievementData.levelsPlayed.Add(SceneManager.GetActiveScene().buildIndex);


			LevelSettingInfo setting = FindObjectOfType<LevelSettingInfo>();
			if (setting != null)
			{
				LevelSetting s = setting.levelSetting;
				if (!PlayFabStats.instance.dataAsset.customAchievementData.settingsPlayed.Contains(s))
					PlayFabStats.instance.dataAsset.customAchievementData.settingsPlayed.Add(s);
			}
			else
				MonoDebug.LogError("No Level Setting info. Please add.");

			if (!PlayerGlobalSettings.Instance.isFromPvp && PlayFabStats.instance.GetStatistic(StatName.testXP) == 2)
				PlayFabStats.instance.SetTutorialAchievement(3);

			if (!lose)
			{
				if (PlayerGlobalSettings.Instance.isFromPvp)
				{
					rankBadge.AddRank(true);
					DailyQuestData d = DailyQuestData.Instance;
					if (d != null)
						d.AddStatistic(DailyStatName.getRank, 1);
					d = DailyQuestData.Instance;
					if (d != null)
						d.AddStatistic(DailyStatName.winMulti, 1);

					AnalyticsModuleManager a = AnalyticsModuleManager.instance;
					if (a != null)
						a.devToDev.IncrementPvpWins();
				}
				else
				{
					rankBadge.ShowRank();

					AnalyticsModuleManager a = AnalyticsModuleManager.instance;
					if (a != null)
						a.devToDev.IncrementPveWins();
				}

				PlayFabStats.instance.IncrementLocalStat(StatName.wins, 1);
				DailyQuestData.Instance.AddStatistic(DailyStatName.wins, 1);

				if (RouletteModManager.instance != null)
					RouletteModManager.instance.OnLooseCount(false);
				// The starter-pack win counter starts only after both the rate prompt and the
				// starter offer have been shown.
				if (PlayerGlobalSettings.Instance.RateFirstTimeShowed &&
				    PlayerGlobalSettings.Instance.IsStarterShowed)
				{
					PlayerGlobalSettings.Instance.WinCountForStarterPack++;
					PlayerGlobalSettings.Instance.SaveToDefaultPath();
				}

				if (PlayerGlobalSettings.Instance.FirstPlayDateSaved && !PlayerGlobalSettings.Instance.IsMasterShowed &&
				    !PlayerGlobalSettings.Instance.IsMasterPurchased)
				{
					// The master banner check needs server time, so it is skipped with no network.
					// The answer comes back later in ServerTimeCallback.
					if (Application.internetReachability != NetworkReachability.NotReachable)
					{
						System.Action<DateTime> action = time =>
							{
								ServerTimeCallback(time);
							};
						Server.Time.TimeManager timeM = new Server.Time.TimeManager();
						timeM.ServerTime(action);

					}
				}
			}
			else
			{
				if (PlayerGlobalSettings.Instance.isFromPvp)
				{
					AnalyticsModuleManager a = AnalyticsModuleManager.instance;
					if (a != null)
						a.devToDev.IncrementPvpLoses();
					rankBadge.AddRank(false);
				}
				else
				{
					rankBadge.ShowRank();

					AnalyticsModuleManager a = AnalyticsModuleManager.instance;
					if (a != null)
						a.devToDev.IncrementPveLoses();
				}

				if (RouletteModManager.instance != null)
					RouletteModManager.instance.OnLooseCount(true);
			}

			if (PlayerGlobalSettings.Instance.isFromPvp)
			{
				PlayFabStats.instance.IncrementLocalStat(StatName.multiPlay);
				DailyQuestData.Instance.AddStatistic(DailyStatName.playMulti, 1);

				AnalyticsModuleManager a = AnalyticsModuleManager.instance;
				if (a != null)
					a.devToDev.IncrementPvpPlays();
			}
			else
			{
				AnalyticsModuleManager a = AnalyticsModuleManager.instance;
				if (a != null)
					a.devToDev.IncrementPvePlays();
			}

			PlayFabStats.instance.UploadAllStats();
			PlayFabStats.instance.SetUserAchievementData();
		}
	}

	/// <summary>
	/// Shows the master banner once when the server time is more than three days after FirstPlay,
	/// then stores a flag so it never shows on game-over again. Example: FirstPlay on day 10 gives
	/// a day-13 cutoff, so a server time on day 14 shows the banner.
	/// </summary>
	private void ServerTimeCallback(DateTime time)
	{
		DateTime dt = PlayerGlobalSettings.Instance.FirstPlay;
		dt = dt.AddDays(3);

		if (dt.Ticks < time.Ticks && !PlayerGlobalSettings.Instance.showMasterBannerFirstTimeOnGO)
		{
			FindObjectOfType<PackTransition>().ShowMasterBanner(true);
			PlayerGlobalSettings.Instance.showMasterBannerFirstTimeOnGO = true;
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
		}
	}

	/// <summary>
	/// Handles the "winPanel" message; left is true when the win came from the opponent leaving. A
	/// normal win plays slow motion and reports the round through winCount. A win by departure
	/// skips slow motion and opens the game-over screen at once. Tutorials do not check gameOver.
	/// Tutorial_3 scenes still get slow motion, and other tutorials show the results directly.
	/// </summary>
	private void YouWin(bool left)
	{
		GGManager.Log("ResultsHandler YouWin");

		if (left)
		{
			otherLeft = true;
			SetOtherLeftState(false);
		}
		if (!hdm.tutorial)
		{
			if (!gameOver)
			{
				// The kill stat is counted before gameOver is set, and only on the first win
				// message of the round.
				PlayFabStats.instance.IncrementLocalStat(StatName.kill, 1, true);
				gameOver = true;
				startTimer = false;
				if (!left)
				{
					StartCoroutine(ChangeTimeScale());
					winCount(true);
					if (hdm.GetCurrentPlayerHealth() == 100)
						AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.flawless);
				}
				else
				{
					YouWinReal(left);
					ShowGameOver();
				}
			}
		}
		else
		{
			if (SceneManager.GetActiveScene().name.StartsWith("Tutorial_3"))
			{
				StartCoroutine(ChangeTimeScale());
				SetUI(winUI);
				gameOver = true;
				startTimer = false;
			}
			else
			{
				ShowGameOver();
				SetUI(winUI);
				gameOver = true;
				startTimer = false;
			}
		}
	}
	
	/// <summary>
	/// Mirror of YouWin for the "losePanel" message, without tutorial handling. A loss by
	/// disconnect goes straight to the lose UI and the game-over screen.
	/// </summary>
	private void YouLose(bool left)
	{
		if (left)
			otherLeft = true;
		if (!gameOver)
		{
			gameOver = true;
			startTimer = false;
			if (!left)
			{
				StartCoroutine(ChangeTimeScale());
				winCount(false);
			}
			else
			{
				YouLoseReal(left);
				ShowGameOver();
			}
		}
	}

	/// <summary>
	/// Reports this client's round result. Online, every client receives its actor number through
	/// an RPC sent via the server. Offline, the player is key 1 and the bot key 2, so a win credits
	/// 1 and a loss credits 2.
	/// </summary>
	private void winCount(bool win)
	{
		if (PhotonNetwork.IsConnected)
			photonView.RPC("AddWinCount", RpcTarget.AllViaServer, PhotonNetwork.LocalPlayer.ActorNumber, win);
		else
			AddWinCount(win ? 1 : 2, win);
	}

	/// <summary>
	/// Marks the match as lost and skins the results UI. When the disconnect was local,
	/// SetOtherLeftState(true) skips the "Player left" text.
	/// </summary>
	private void YouLoseReal(bool left)
	{
		lose = true;
		SetUI(loseUI);
		if (left)
			SetOtherLeftState(true);
	}

	/// <summary>
	/// Requests the round-end ad placement before skinning the results UI for a win.
	/// </summary>
	private void YouWinReal(bool left)
	{
		GGManager.Log("ResultsHandler YouWinReal");
		GGManager.showAD(GGAdPlacement.onRoundEnd);

		SetUI(winUI);
		if (left)
			SetOtherLeftState(false);
	}

	/// <summary>
	/// Adds one point to the reporting actor's score. Online, a report counts only when win is
	/// true; offline, every report counts. Online, both players must report before CheckWinCount
	/// runs, because updatedList must hold two entries.
	/// </summary>
	[PunRPC]
	private void AddWinCount(int actorWin, bool win)
	{
		if (!PlayerGlobalSettings.Instance.matchData.ContainsKey(actorWin))
			PlayerGlobalSettings.Instance.matchData.Add(actorWin, 0);

		if (PhotonNetwork.IsConnected & win || !PhotonNetwork.IsConnected)
		{
			PlayerGlobalSettings.Instance.matchData[actorWin] += 1; // increase score by one for player who just won
		}

		updatedList.Add(actorWin);

		if (PhotonNetwork.IsConnected)
		{
			if (updatedList.Count == 2)
				CheckWinCount();
		}
		else
			CheckWinCount();
	}
	
	/// <summary>
	/// Decides whether the match is over. Any entry with two or more points ends it. Online the
	/// local actor is told apart from the other; offline key 1 is the local player. Example:
	/// offline matchData {1:1} has no winner, so this round's points go into matchPoints and the
	/// next round loads. {1:2} means a win and marks the last round.
	/// </summary>
	private void CheckWinCount()
	{
		bool youWin = false;
		bool otherWin = false;

		foreach (KeyValuePair<int, int> pair in PlayerGlobalSettings.Instance.matchData)
		{
			if (PhotonNetwork.IsConnected)
			{
				if (pair.Key == PhotonNetwork.LocalPlayer.ActorNumber && pair.Value >= 2)
					youWin = true;
				else if (pair.Key != PhotonNetwork.LocalPlayer.ActorNumber && pair.Value >= 2)
					otherWin = true;
			}
			else
			{
				if (pair.Key == 1 && pair.Value >= 2)
					youWin = true;
				else if (pair.Key != 1 && pair.Value >= 2)
					otherWin = true;
			}
		}

		if (youWin)
		{
			YouWinReal(false);
			isLastRound = true;
		}
		else if (otherWin)
		{
			YouLoseReal(false);
			isLastRound = true;
		}
		else
			PlayerGlobalSettings.Instance.matchPoints += hdm.GetCurrentPoints();
	}

	/// <summary>
	/// The buttons are re-enabled because a waiting state may have disabled Next.
	/// </summary>
	private void SetOtherLeftState(bool youDisc)
	{
		SetButtons(true, true);
		if (!youDisc)
			mpStatusText.text = "Player left";
	}

	/// <summary>
	/// Locks Next after the restart event is sent, so it cannot be sent twice while waiting for the
	/// opponent.
	/// </summary>
	private void SetWaitingText()
	{
		SetButtons(false, true);
		mpStatusText.text = "Waiting for other player";
	}

	/// <summary>
	/// Copies the chosen UISetup sprites onto every background, the platform and the header, and
	/// adds its aura under auraPos. Each call adds another aura instance.
	/// </summary>
	private void SetUI(UISetup uiclass)
	{
		for (int i = 0; i < UIBG.Length; i++)
			UIBG[i].sprite = uiclass.BG;
		UIplatform.sprite = uiclass.platform;
		UIheader.sprite = uiclass.header;
		Instantiate(uiclass.aura, auraPos);
	}

	/// <summary>
	/// Matches the death camera's zoom to the main camera before following the new target. After
	/// game over the camera no longer retargets.
	/// </summary>
	private void UpdateDeathCamTarget(Transform target)
	{
		if (deathCam != null)
			if (!gameOver)
			{
				deathCam.m_Lens.OrthographicSize = Camera.main.orthographicSize;
				deathCam.m_Follow = target;
			}
	}

	/// <summary>
	/// Takes one energy unit, refreshes the display and saves. SetTimeEnergy runs only when the
	/// decrement lands exactly on 4.
	/// </summary>
	internal void SetLoseEnergy()
	{
		PlayerGlobalSettings.Instance.Energy--;

		timeChecker.UpdateCurrentEnergy();
		if (PlayerGlobalSettings.Instance.Energy == 4)
			timeChecker.SetTimeEnergy();
		PlayerGlobalSettings.Instance.SaveToDefaultPath();
	}

	/// <summary>
	/// Walks every loaded GameObject, including inactive children. Any Text reading "rank" gets a
	/// fixed replacement string, and any button named "Screenshot" is hidden. The displayed total
	/// is this round's points plus matchPoints from earlier rounds: 30 plus 50 shows 80 and "+80".
	/// </summary>
	private void SetResultsNumbers()
	{
		GGManager.Log("ResultsHandler SetResultsNumbers");

		GameObject[] go = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for (int i = 0; i < go.Length; i++)
		{
			Text[] texts = go[i].GetComponentsInChildren<Text>(true);
			for (int j = 0; j < texts.Length; j++)
				if (texts[j].text == "rank")
					texts[j].text = "等级";

			Button[] buttons = go[i].GetComponentsInChildren<Button>(true);
			for (int j = 0; j < buttons.Length; j++)
				if (buttons[j].name == "Screenshot")
					buttons[j].gameObject.SetActive(false);
		}

		currentPoints = hdm.GetCurrentPoints();
		// currentPoints and matchPoints are ints, so they are added before the string is appended.
		pointsNum.text = currentPoints + PlayerGlobalSettings.Instance.matchPoints + " 金币 赢得!";
		underCoinsPoints.text = "+" + (currentPoints + PlayerGlobalSettings.Instance.matchPoints);
		coinsHandle.SetCoinsText();
	}

	/// <summary>
	/// Picks the prefab whose name equals the current character type's string form. No match leaves
	/// the podium without a character.
	/// </summary>
	private void SetCharacter()
	{
		foreach (GameObject g in characters)
			if (g.name == PlayerGlobalSettings.Instance.GetCurrentType().ToString())
			{
				SetCharacterGO(g);
				return;
			}
	}

	/// <summary>
	/// The clone goes under a new parent placed at charPosition plus yOffset with z fixed at 1. The
	/// parent carries the position while the child takes the scale of 6. Sprite meshes move to the
	/// "GameOverCharacter" sorting layer so they draw over the results UI.
	/// </summary>
	private void SetCharacterGO(GameObject go)
	{
		GameObject parentGO = new GameObject("EndAnimationParent");

		GameObject child = Instantiate(go, Vector3.zero, Quaternion.identity, parentGO.transform);
		parentGO.transform.position = new Vector3(charPosition.position.x, charPosition.position.y + yOffset, 1);

		anim = child.GetComponent<Animator>();
		if (PlayerGlobalSettings.Instance.GetCurrentObject().isGirl)
			anim.runtimeAnimatorController = girlAnimCon;
		else
			anim.runtimeAnimatorController = manAnimCon;

		SpriteMeshInstance[] smis = child.GetComponentsInChildren<SpriteMeshInstance>();
		foreach (SpriteMeshInstance sp in smis)
			sp.sortingLayerName = "GameOverCharacter";


		if (lose)
			anim.SetTrigger("lose");
		else
			anim.SetTrigger("win");
		anim.enabled = true;
		child.transform.localScale = Vector3.one * 6;
	}

	/// <summary>
	/// Starts the next match. With no energy left it opens the energy purchase instead. Otherwise
	/// the match score is cleared. PvE picks a new bot and loads the next level. PvP goes to "Load"
	/// when the opponent is gone, and otherwise sends a restart event and waits.
	/// </summary>
	public void Next()
	{
		if (PlayerGlobalSettings.Instance.Energy <= 0)
		{
			FindObjectOfType<Ragdoll.Menus.BuyCoinsEnergy>().OpenEnergy();
		}
		else
		{
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.fightButton);
			PlayerGlobalSettings.Instance.matchPoints = 0;
			PlayerGlobalSettings.Instance.matchData.Clear();
			if (!PlayerGlobalSettings.Instance.isFromPvp)
			{
				BotSkinManager.SetRandomBotObject();
				SetButtons(false, true);
				Project.SceneManager.SceneManager sm = new Project.SceneManager.SceneManager();
				FadeToLevel(sm.GetLevel());
			}
			else
			{
				if (!PhotonNetwork.IsConnected)
					otherLeft = true;
				if (otherLeft)
					FadeToLevel("Load");
				else
				{
					int sceneToLoad;
					if (PhotonNetwork.IsMasterClient)
					{
						// Only the master picks the next PvP level. If all levels have been
						// played, the history shrinks to just the current one. Random mode redraws
						// until it finds an unplayed index. Sequential mode takes the next index
						// and wraps: with three scenes, index 2 gives 3, which becomes 0. A scene
						// missing from the list gives -1, so sequential mode picks 0.
						int currentLevel = Array.IndexOf(GlobalController.instance.gameSettings.pvpLevels.sceneNames,
						                                 SceneManager.GetActiveScene().name);
						PlayerGlobalSettings.Instance.pvpPlayedLevels.Add(currentLevel);
						if (PlayerGlobalSettings.Instance.pvpPlayedLevels.Count ==
						    GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
						{
							PlayerGlobalSettings.Instance.pvpPlayedLevels.Clear();
							PlayerGlobalSettings.Instance.pvpPlayedLevels.Add(currentLevel);
						}

						if (GlobalController.instance.gameSettings.pvpLevels.random)
						{
							sceneToLoad = Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
							while (PlayerGlobalSettings.Instance.pvpPlayedLevels.Contains(sceneToLoad))
								sceneToLoad = Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
						}
						else
							sceneToLoad = currentLevel + 1;

						if (sceneToLoad >= GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
							sceneToLoad = 0;
					}
					else
						sceneToLoad = -1;

					object[] data = {PhotonNetwork.LocalPlayer.ActorNumber, sceneToLoad};
					RaiseEvent(0, data);
					SetWaitingText();
				}
			}
		}
	}

	/// <summary>
	/// The event goes reliably to every client, the sender included, and stays in the room cache so
	/// a late listener still receives it.
	/// </summary>
	private void RaiseEvent(byte code, object[] data)
	{
		RaiseEventOptions eventOption = new RaiseEventOptions()
		                                {Receivers = ReceiverGroup.All, CachingOption = EventCaching.AddToRoomCache};

		SendOptions sendOptions = new SendOptions() {Reliability = true};
		PhotonNetwork.RaiseEvent(code, data, eventOption, sendOptions);
	}

	/// <summary>
	/// Handles the restart event (code 0). Payloads that are not two ints are dropped. Each actor
	/// is counted once. An in-range level index is kept as nextLevel. The scene loads only when two
	/// actors are ready and the master's level has arrived, whatever order the two events come in.
	/// </summary>
	public void OnEvent(EventData photonEvent)
	{
		if (photonEvent.Code == 0)
		{
			object[] data = photonEvent.CustomData as object[];
			if (data == null || data.Length < 2 || !(data[0] is int) || !(data[1] is int))
				return;
			int actor = (int) data[0];
			int level = (int) data[1];
			if (!readyRestart.Contains(actor))
				readyRestart.Add(actor);
			if (level >= 0 && level < GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length)
				nextLevel = level;
			if (readyRestart.Count == 2 && nextLevel >= 0)
				FadeToLevel(GlobalController.instance.gameSettings.pvpLevels.sceneNames[nextLevel], true);
		}
	}

	/// <summary>
	/// Has no effect in Tutorial_3.2, and unassigned buttons are skipped.
	/// </summary>
	internal void SetButtons(bool nextBut, bool mainButton)
	{
		if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
			return;
		if (nextButton != null)
			nextButton.interactable = nextBut;
		if (mainBut != null)
			mainBut.interactable = mainButton;
	}

	/// <summary>
	/// Time scale and the fixed step go back to their defaults before loading, because slow motion
	/// changes both.
	/// </summary>
	private void LoadLevel(int sceneToLoad)
	{
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		SceneManager.LoadScene(sceneToLoad);
	}

	private void LoadLevel(string sceneToLoad)
	{
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		SceneManager.LoadScene(sceneToLoad);
	}

	/// <summary>
	/// Plays the win or lose chest sound, fills in the point totals and shows the chest banner at
	/// full opacity. Chest opening is disabled so it cannot fire twice.
	/// </summary>
	public void ChestOpen()
	{
		if (!lose)
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.gameOverChestOpenWin);
		else
			AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.gameOverChestOpenLose);

		SetResultsNumbers();
		chestOpenButton.interactable = false;

		foreach (SLayout sl in chestBannerS)
		{
			sl.color = Color.white;
		}
		chestBanner.gameObject.SetActive(true);
		if (CustomOffer.instance != null)
			CustomOffer.OnRentingEnd();
	}

	/// <summary>
	/// Runs on the "gameOverSW" message. It stops the chest animation and particles and fades the
	/// chest out over 0.2s. The claim buttons start at 0.2 alpha and animate to white over 0.4s.
	/// </summary>
	public void OnShockwaveStop()
	{
		if (!shockwaveStopped)
		{
			shockwaveStopped = true;
			Animator chestAnim = chestBanChest.GetComponentInChildren<Animator>();
			chestAnim.enabled = false;
			var sls = chestBanChest.GetComponentsInChildren<SLayout>();
			foreach (SLayout sl in sls)
			{
				sl.Animate(0.2f, () =>
				{
					sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0);
				});
			}
			var ps = chestBanChest.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in ps)
			{
				p.Clear();
				p.Stop();
			}
			foreach (SLayout sl in buttonsS)
			{
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0.2f);

			}
			buttons.SetActive(true);
			foreach (SLayout sl in buttonsS)
			{
				sl.Animate(0.4f, () =>
				{
					sl.color = Color.white;
				});
			}

		}
	}

	/// <summary>
	/// Records the scene with the scene manager, locks both claim buttons and shows the single
	/// total. AddSingleCoins runs half a second later, so the particle burst plays first.
	/// </summary>
	public void Claim()
	{
		GGManager.Log("ResultsHandler Claim");

		Project.SceneManager.SceneManager sm = new Project.SceneManager.SceneManager();
		sm.AddScene(SceneManager.GetActiveScene().name, !Extensions.FirstFiveLevelsEnd());

		claimButton.interactable = false;
		claim2Button.interactable = false;
		rightPanelСoinsText.text = (currentPoints + PlayerGlobalSettings.Instance.matchPoints).ToString();

		addCoins.Play();
		Invoke("AddSingleCoins", 0.5f);
	}

	/// <summary>
	/// Records the scene and logs analytics, then pays nothing until the rewarded video calls
	/// _Claim2.
	/// </summary>
	public void Claim2()
	{
		Project.SceneManager.SceneManager sm = new Project.SceneManager.SceneManager();
		sm.AddScene(SceneManager.GetActiveScene().name, !Extensions.FirstFiveLevelsEnd());
        
		AnalyticsModuleManager analyticsModuleManager = AnalyticsModuleManager.instance;
		if (analyticsModuleManager != null)
			analyticsModuleManager.devToDev.IncrementDPBattle();

		System.Action action = _Claim2;
		AdsModel.Instance.ShowVideoForReward(action);
	}

	/// <summary>
	/// Reward callback: shows twice the total (for example 2 × (30 + 50) = 160) and adds the coins
	/// half a second later.
	/// </summary>
	private void _Claim2()
	{

		DailyQuestData.Instance.AddStatistic(DailyStatName.useClaimX2, 1);
		claimButton.interactable = false;
		claim2Button.interactable = false;
		rightPanelСoinsText.text = (2 * (currentPoints + PlayerGlobalSettings.Instance.matchPoints)).ToString();

		addCoins.Play();
		Invoke("AddDoubleCoins", 0.5f);
	}

	/// <summary>
	/// Tutorial 2 adds the coins without the banner animation and returns straight to the menu.
	/// Every other scene closes the chest banner and animates the coin gain.
	/// </summary>
	private void AddSingleCoins()
	{
		if (SceneManager.GetActiveScene().name != "Tutorial 2")
		{
			CloseChestBanner();
			coinsHandle.AddCoinsAnimation(currentPoints + PlayerGlobalSettings.Instance.matchPoints, true);
		}
		else
		{
			coinsHandle.AddCoins(currentPoints + PlayerGlobalSettings.Instance.matchPoints, false, true);

			AnalyticsModuleManager analyticsModuleManager = AnalyticsModuleManager.instance;
			if (analyticsModuleManager != null)
				analyticsModuleManager.devToDev.LogTutorialStep((int)TutorialSteps.CollectTutorialPrise);

			FaderToMenu();
		}
	}

	/// <summary>
	/// When mainCam is true, the fader canvas renders through the game camera. Without a fader
	/// nothing happens.
	/// </summary>
	internal void FaderToMenu(bool mainCam = false)
	{
		if (fader == null)
			return;
		if (mainCam)
			fader.GetComponent<Canvas>().worldCamera = gameCam;
		fader.FadeToLevel("Menu");
	}

	/// <summary>
	/// Does nothing when no fader is assigned. The multi flags are passed on to the fader as given.
	/// </summary>
	internal void FadeToLevel(string levelName, bool multi = false, bool multiRestart = false)
	{
		if (fader == null)
			return;
		fader.FadeToLevel(levelName, multi, multiRestart);
	}

	private void AddDoubleCoins()
	{
		CloseChestBanner();
		coinsHandle.AddCoinsAnimation(2 * (currentPoints + PlayerGlobalSettings.Instance.matchPoints), true);
	}

	/// <summary>
	/// Hides the button particles and fades buttons and banner elements to transparent. When each
	/// banner element finishes, the banner is disabled and afterChest is set, which allows Escape
	/// to exit. It then shows the coin panel and character, and checks achievements. Rent and rate
	/// offers appear only when no achievement popup is showing.
	/// </summary>
	private void CloseChestBanner()
	{
		ParticleSystem[] ps = buttons.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in ps)
			p.gameObject.SetActive(false);

		foreach (SLayout sl in buttonsS)
		{
			sl.Animate(0.3f, () =>
			{
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0);
			});
		}

		foreach (SLayout sl in chestBannerS)
		{
			sl.Animate(0.5f, () =>
			{
				sl.color = new Color(sl.color.r, sl.color.g, sl.color.b, 0);
			},
			() =>
			{
				chestBanner.gameObject.SetActive(false);
				afterChest = true;
			});
		}


		coins.SetActive(true);
		chest.SetActive(false);
		coinsHandle.SetCoinsText();
		rankBadge.playStarAnim = true;
		SetCharacter();

		if (!hdm.tutorial || (hdm.tutorial && SceneManager.GetActiveScene().name == "Tutorial_3.2"))
		{
			achievements.GetNewAchievements();
			if (!achievements.showingAchievemets)
			{
				CustomOffer c = CustomOffer.instance;
				if (c != null)
					c.ShowRentAndRate();
			}
		}
	}

	/// <summary>
	/// Online, the room is closed and hidden before disconnecting, so no one else joins it.
	/// Offline, the game fades to the menu.
	/// </summary>
	public void ExitGame()
	{
		AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.homeButton);
		HomePressed();
		if (PhotonNetwork.IsConnected)
		{
			if (PhotonNetwork.CurrentRoom != null)
			{
				PhotonNetwork.CurrentRoom.IsOpen = false;
				PhotonNetwork.CurrentRoom.IsVisible = false;
			}
			PhotonNetwork.Disconnect();
		}
		else
			FaderToMenu();
	}

	private void Timer()
	{
		startTimer = true;
	}

	/// <summary>
	/// The round timer counts only between "startSpawn" and game over. Escape exits only after the
	/// chest is gone and when no upgrade, energy, shop, settings, fader or offer overlay is open.
	/// Before that, Escape claims the single reward once the buttons are revealed.
	/// </summary>
	private void Update()
	{
		if (startTimer && !gameOver)
			time += Time.deltaTime;

		GameTimer();

		if (Input.GetKeyDown(KeyCode.Escape) && afterChest && !upgrades.menuS.gameObject.activeInHierarchy &&
		    !upgrades.energyBanner.energyPanel.gameObject.activeInHierarchy && !upgrades.shop.panelS.gameObject.activeInHierarchy &&
		    !gameSettingsMenu.blocker.gameObject.activeInHierarchy && !gameSettingsMenu.settingsBanner.gameObject.activeInHierarchy)
		{
			if (SceneManager.GetActiveScene().name != "Tutorial_3.2" &&
			    !fader.image.gameObject.activeSelf &&
			    (offer == null || !offer.moreChanceProperty.banner.gameObject.activeSelf &&
			    !offer.rateGameProperty.banner.gameObject.activeSelf &&
			    !offer.characterRentProperty.banner.gameObject.activeSelf))
			{
				ExitGame();
				return;
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape) && shockwaveStopped && claimButton.interactable)
			Claim();
	}

	/// <summary>
	/// Shows the remaining whole seconds. With a roundTime of 60 and time at 45.4,
	/// Mathf.Round(14.6) shows 15. When time reaches roundTime, sudden death starts once. Online,
	/// only the master picks the variant and sends it by RPC, so every client gets the same one.
	/// </summary>
	private void GameTimer()
	{
		if (useTimer)
		{
			if (!sudDeath && timerText != null && time <= GlobalController.instance.gameSettings.roundTime)
				timerText.text = Mathf.Round(GlobalController.instance.gameSettings.roundTime - time).ToString();

			if (time >= GlobalController.instance.gameSettings.roundTime && !sudDeath)
			{
				sudDeath = true;
				int rnd = Random.Range(0, suddenDeath.Length);
				if (PhotonNetwork.IsConnected)
				{
					if (PhotonNetwork.IsMasterClient)
						photonView.RPC("SetSuddenDeath", RpcTarget.All, rnd);
				}
				else
					SetSuddenDeath(rnd);
			}
		}
	}

	/// <summary>
	/// An out-of-range index is ignored. The chosen object comes from the pool at its prefab
	/// position, and variant 0 also fades in post-processing.
	/// </summary>
	[PunRPC]
	private void SetSuddenDeath(int rnd)
	{
		if (rnd < 0 || rnd >= suddenDeath.Length)
			return;
		StartCoroutine(SuddenDeathEffects());
		death = ObjectPooler.instance.GetPooledObject(suddenDeath[rnd], suddenDeath[rnd].transform.position, Quaternion.identity);
		if (death != null)
		{
			death.SetActive(true);
			if (rnd == 0)
				StartCoroutine(EnablePP());
		}
	}

	/// <summary>
	/// The volume weight goes from 0 up in steps of frame time over ppEnableTime, reaching full
	/// after about ppEnableTime seconds.
	/// </summary>
	private IEnumerator EnablePP()
	{
		ppLayer.enabled = true;
		ppVolume.weight = 0;
		float percent = 0;
		while (percent < 1)
		{
			percent += Time.deltaTime / ppEnableTime;
			ppVolume.weight = percent;
			yield return null;
		}
	}

	/// <summary>
	/// The siren plays first. The drums start after sirenDrumsDelay.
	/// </summary>
	private IEnumerator SuddenDeathEffects()
	{
		AudioManager.instance.MuteBgAndPlaySound(AudioManager.instance.audioFiles.endSiren);
		yield return new WaitForSeconds(AudioManager.instance.audioFiles.sirenDrumsDelay);
		AudioManager.instance.PlayEffectWithNewSourceMixer(AudioManager.instance.audioFiles.endDrums);
	}

	/// <summary>
	/// Without storage permission it only asks and returns, so the player must press Share again
	/// after granting. A win saves the screenshot and a loss saves the gameplay capture.
	/// </summary>
	public void Share()
	{
		if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			UnityEngine.Android.Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
			return;
		}

		if (!lose)
			NPBinding.MediaLibrary.SaveImageToGallery(GlobalController.instance.screenshot.GetScreenshot(), ShareAfterSave);
		else
			NPBinding.MediaLibrary.SaveImageToGallery(GlobalController.instance.screenshot.GetGameplayScreen(), ShareAfterSave);
	}

	/// <summary>
	/// The daily post quest counts whether or not the save succeeded.
	/// </summary>
	private void ShareAfterSave(bool saved)
	{
		if (!lose)
		{
			DailyQuestData d = DailyQuestData.Instance;
			if (d != null)
				d.AddStatistic(DailyStatName.postWin, 1);
		}
		else
		{
			DailyQuestData d = DailyQuestData.Instance;
			if (d != null)
				d.AddStatistic(DailyStatName.postLose, 1);
		}
	}

	/// <summary>
	/// Stops running coroutines such as ChangeTimeScale, so the slide transition plays at normal
	/// speed.
	/// </summary>
	private void OnSlideStart()
	{
		StopAllCoroutines();
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Time eases from 1 to endTimeScale as percent advances by Time.deltaTime, which is itself
	/// scaled, so the ease takes longer than timeScaleTime in real time. fixedDeltaTime scales with
	/// it so physics keeps pace with the slowed time. The slow speed holds for 2 real seconds,
	/// normal speed returns, and the game-over screen opens 1.5 real seconds later.
	/// </summary>
	private IEnumerator ChangeTimeScale()
	{
		gameSettings.SetActive(false);
		settingsScript.ClosePanels();
		if (deathCam != null && !deathCam.enabled)
			deathCam.enabled = true;
		timeScaleChanging = true;
		float percent = 0;
		while (percent < 1)
		{
			percent += Time.deltaTime / timeScaleTime;
			Time.timeScale = Mathf.Lerp(1, endTimeScale, percent);
			Time.fixedDeltaTime = 0.02f * Time.timeScale;
			yield return null;
		}
		Time.timeScale = endTimeScale;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		yield return new WaitForSecondsRealtime(2);
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		yield return new WaitForSecondsRealtime(1.5f);
		ShowGameOver();
	}

	/// <summary>
	/// Each listener added here is removed in OnDisable, so a reloaded scene does not leave stale
	/// handlers on the Messenger.
	/// </summary>
	public override void OnEnable()
	{
		Messenger<Transform>.AddListener("updateDeathCamTarget", UpdateDeathCamTarget);
		Messenger<bool>.AddListener("winPanel", YouWin);
		Messenger<bool>.AddListener("losePanel", YouLose);
		Messenger.AddListener("gameOverSW", OnShockwaveStop);
		Messenger.AddListener("slideMiddle", OnSlideMiddle);
		Messenger.AddListener("slideStart", OnSlideStart);
		Messenger.AddListener("startSpawn", Timer);
		PhotonNetwork.AddCallbackTarget(this);
	}

	public override void OnDisable()
	{
		// The stored screenshot is released when this presenter is disabled.
		GlobalController.instance.screenshot.DestroyScreenshot();
		Messenger<Transform>.RemoveListener("updateDeathCamTarget", UpdateDeathCamTarget);
		Messenger<bool>.RemoveListener("winPanel", YouWin);
		Messenger<bool>.RemoveListener("losePanel", YouLose);
		Messenger.RemoveListener("gameOverSW", OnShockwaveStop);
		Messenger.RemoveListener("slideMiddle", OnSlideMiddle);
		Messenger.RemoveListener("slideStart", OnSlideStart);
		Messenger.RemoveListener("startSpawn", Timer);
		PhotonNetwork.RemoveCallbackTarget(this);
	}
	#endregion
}
