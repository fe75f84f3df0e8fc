// The canvases of a fight level: the controls (InputSelector with its four layouts and the joystick stand-ins),
// the HUD (HealthDamageManager's bars and win icons, the round timer, the countdown, the pause button), the
// taunts (Emotes), the pause settings (GameSettingsMenu, GameSettings) and the results (ResultsHandler: the
// slide, the win or lose panel, the chest, claim, double, next, exit, share, coins, energy, rank, achievements).
using System;
using System.Linq;
using ButtonCon;
using Cinemachine;
using Managers;
using Ragdoll.Menus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
	public static partial class LevelScene
	{
		/// <summary>
		/// Builds every fight-level canvas and returns the ResultsHandler that holds them, added to
		/// the MultiplayerManager's own object. The builders below run in a fixed order. Input
		/// makes mm.inputBlocker, which Hud then uses as the parent of the countdown and the clock.
		/// Settings must come before Hud, whose pause button calls the menu that Settings returns.
		/// It must also come before Results, which reads rh.settingsCanvas.
		/// </summary>
		static ResultsHandler Ui(MultiplayerManager mm, HealthDamageManager hdm, Camera cam, PostProcessLayer pp, PostProcessVolume volume, CinemachineVirtualCamera follow)
		{
			var rh = mm.gameObject.AddComponent<ResultsHandler>();
			rh.gameCam = cam;
			rh.ppLayer = pp;
			rh.ppVolume = volume;
			rh.ppEnableTime = 1f;
			rh.timeScaleTime = 0.5f;
			rh.endTimeScale = 0.3f;
			rh.hdm = hdm;
			rh.suddenDeath = new[] { Prefabs.Get("BombRain") };
			rh.deathCam = follow;
			rh.endGameCamera = B.Add<Camera>("EndGameCamera");
			rh.characters = Prefabs.EndCharacters.ToArray();
			rh.girlAnimCon = B.Blank<RuntimeAnimatorController>();
			rh.manAnimCon = B.Blank<RuntimeAnimatorController>();
			// The win and lose setups differ here only in their aura prefab.
			rh.winUI = B.Blanks(new UISetup { aura = Prefabs.Get("WinAura") });
			rh.loseUI = B.Blanks(new UISetup { aura = Prefabs.Get("LoseAura") });
			rh.Packs = Prefabs.Get("Packs");

			Input(mm, rh);
			var settings = Settings(rh);
			// The pause menu is shared: MultiplayerManager and ResultsHandler hold the same
			// GameSettingsMenu instance through this chained assignment.
			mm.settingsMenu = rh.settingsScript = settings;
			Hud(mm, hdm, rh, settings);
			Emotes(rh);
			Results(rh);
			return rh;
		}

		/// <summary>
		/// Layout and Button both add an SLayout. Emotes, the settings menu and the results keep
		/// those SLayouts, and the emote buttons read theirs back through GetComponent.
		/// </summary>
		static SLayout Layout(string name, Transform parent) { return B.Go(name, parent, typeof(RectTransform)).AddComponent<SLayout>(); }

		/// <summary>
		/// Returns the Button, not the SLayout, so a caller that needs the layout asks the button's
		/// object for it.
		/// </summary>
		static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
		{
			var b = B.Button(name, parent, onClick);
			b.gameObject.AddComponent<SLayout>();
			return b;
		}

		/// <summary>Both joysticks, the jump button, and the side buttons of the button layouts.</summary>
		static void Input(MultiplayerManager mm, ResultsHandler rh)
		{
			// The GraphicRaycaster of this canvas goes to MultiplayerManager, so it holds the
			// component that hit-tests the touch controls.
			rh.inputCanvas = B.Canvas("InputCanvas");
			var canvas = rh.inputCanvas.transform;
			mm.raycaster = rh.inputCanvas.GetComponent<GraphicRaycaster>();
			// The selector and all three joystick controllers share the canvas object. The fields
			// set below hand the selector every piece it switches between.
			var selector = canvas.gameObject.AddComponent<InputSelector>();
			selector.dualController = canvas.gameObject.AddComponent<DualJoystickTouchContoller>();
			selector.leftJoyCon = canvas.gameObject.AddComponent<LeftJoystickTouchContoller>();
			selector.rightCon = canvas.gameObject.AddComponent<RightJoystickTouchContoller>();
			selector.touchHeightMax = 0.6f;
			selector.semiTransparentAlpha = 0.5f;
			selector.filledAlpha = 1f;

			selector.leftJoyObj = B.Go("LeftJoystick", canvas, typeof(RectTransform));
			selector.leftJoystick = selector.leftJoyObj.AddComponent<LeftJoystick>();
			selector.leftRect = (RectTransform)selector.leftJoyObj.transform;
			B.Image("LeftKnob", selector.leftJoyObj.transform);
			selector.rightJoyObj = B.Go("RightJoystick", canvas, typeof(RectTransform));
			selector.rightJoystick = selector.rightJoyObj.AddComponent<RightJoystick>();
			selector.rightRect = (RectTransform)selector.rightJoyObj.transform;
			selector.rightJoystick.joystickKnobImage = B.Image("RightKnob", selector.rightJoyObj.transform);
			// The chained assignment gives one LeftJoystick instance to both the dual controller
			// and the left-only controller.
			selector.dualController.leftJoystick = selector.leftJoyCon.leftJoystick = selector.leftJoystick;
			selector.dualController.rightJoystick = selector.rightJoystick;
			selector.jumpButton = B.Image("JumpButton", canvas).gameObject;
			selector.dualController.jumpButton = selector.jumpButton.AddComponent<JoystickJumpButton>();
			selector.rightSideButObj = B.Image("RightSideButton", canvas).gameObject;
			selector.rightSideButton = selector.rightSideButObj.AddComponent<ButtonController>();
			selector.sideButtons = B.Go("SideButtons", canvas, typeof(RectTransform));
			selector.sideJump = B.Image("SideJump", selector.sideButtons.transform).gameObject.AddComponent<ButtonController>();
			var fire = B.Image("SideFire", selector.sideButtons.transform);
			selector.sideFire = fire.gameObject.AddComponent<ButtonController>();
			// The side images are listed jump first and fire second. The fire Image also becomes
			// images.fireImage below, so both fields point at the same component.
			selector.sideButImages = new[] { selector.sideJump.GetComponent<Image>(), fire };
			// Each of the three ButtonControllers gets its own EventTrigger. Pointer down then
			// calls DownState and pointer up calls UpState on that same controller.
			foreach (var b in new[] { selector.rightSideButton, selector.sideJump, selector.sideFire })
			{
				var trigger = b.gameObject.AddComponent<EventTrigger>();
				trigger.triggers.Add(Entry(EventTriggerType.PointerDown, b.DownState));
				trigger.triggers.Add(Entry(EventTriggerType.PointerUp, b.UpState));
			}
			selector.images = new InputImages { fist = B.Blank<Sprite>(), aim = B.Blank<Sprite>(), fire = B.Blank<Sprite>(), fistButton = B.Blank<Sprite>(), fireImage = fire };
			// The blocker is made last, so it is the canvas's last child and draws over the
			// joysticks and buttons. Hud later places the countdown text and the clock under it.
			mm.inputBlocker = B.Image("InputBlocker", canvas).gameObject;
		}

		/// <summary>
		/// Adapts a parameterless action to the trigger's callback, which passes a BaseEventData
		/// argument; that argument is dropped.
		/// </summary>
		static EventTrigger.Entry Entry(EventTriggerType type, Action action)
		{
			var e = new EventTrigger.Entry { eventID = type };
			e.callback.AddListener(_ => action());
			return e;
		}

		/// <summary>The player's bar on the left, three bot bars on the right, the timer, the countdown and pause.</summary>
		static void Hud(MultiplayerManager mm, HealthDamageManager hdm, ResultsHandler rh, GameSettingsMenu settings)
		{
			rh.HUDCanvas = B.Canvas("HUDCanvas");
			var canvas = rh.HUDCanvas.transform;
			hdm.healthUpdateSpeed = 5f;
			hdm.shakeValue = 5f;
			hdm.shakeTime = 0.1f;
			B.Blanks(hdm);
			hdm.VipFrameLeft = B.Image("VipFrameLeft", canvas);
			hdm.VipFrameRight = B.Image("VipFrameRight", canvas);
			// The player's bar is built once. The bot bars come from Range(1, 3), which yields 1,
			// 2 and 3, so HealthBar runs with "Right1", "Right2" and "Right3" and names their
			// parents Right1Health to Right3Health.
			hdm.leftHealth = HealthBar("Left", canvas);
			hdm.rightHealths = Enumerable.Range(1, 3).Select(i => HealthBar("Right" + i, canvas)).ToList();
			B.Set(rh, "timerText", B.Text("Timer", canvas));
			// These are parented to the input blocker from Input, so the countdown and clock show
			// or hide with it: Unity hides the children of a deactivated parent.
			mm.counter = B.Text("Counter", mm.inputBlocker.transform);
			mm.clock = B.Image("Clock", mm.inputBlocker.transform).gameObject;
			mm.ping = B.Text("Ping", canvas, "slow connection").gameObject;
			// The pause button opens the menu built by Settings through OpenSettingsFromGame, and
			// ResultsHandler keeps the button's object as gameSettings.
			rh.gameSettings = Button("Pause", canvas, settings.OpenSettingsFromGame).gameObject;
		}

		/// <summary>
		/// Builds one bar under a parent named side + "Health". For side "Left" the children are
		/// LeftFillBG, LeftFill, LeftIcon, LeftWin1, LeftWin2 and LeftHP.
		/// </summary>
		static HealthUI HealthBar(string side, Transform canvas)
		{
			var bar = B.Go(side + "Health", canvas, typeof(RectTransform)).transform;
			var ui = new HealthUI
			{
				fillGBImage = B.Image(side + "FillBG", bar),
				fillImage = B.Image(side + "Fill", bar),
				healthIcon = B.Image(side + "Icon", bar),
				win1Icon = B.Image(side + "Win1", bar),
				win2Icon = B.Image(side + "Win2", bar),
				hp = B.Text(side + "HP", bar),
			};
			// hpS is the SLayout of the HP text itself.
			ui.hpS = ui.hp.gameObject.AddComponent<SLayout>();
			// The fill starts full at 1. The fill, the icon and both win icons start disabled,
			// while the background and the HP text are not switched off here.
			ui.fillImage.fillAmount = 1f;
			foreach (var image in new[] { ui.fillImage, ui.healthIcon, ui.win1Icon, ui.win2Icon }) image.enabled = false;
			return ui;
		}

		/// <summary>The taunt buttons under the emote button, and the taunt shown over the local fighter.</summary>
		static void Emotes(ResultsHandler rh)
		{
			rh.emotesCanvas = B.Canvas("EmotesCanvas");
			var canvas = rh.emotesCanvas.transform;
			// The canvas object carries a PhotonView next to the Emotes component.
			canvas.gameObject.AddComponent<Photon.Pun.PhotonView>();
			var emotes = canvas.gameObject.AddComponent<Emotes>();
			emotes.animTime = 0.2f;
			emotes.height = 100f;
			emotes.bodyOffset = new Vector2(0f, 3f);
			emotes.center = Layout("EmotesCenter", canvas);
			emotes.down = Layout("EmotesDown", canvas);
			// The Emotes button is not stored; it only calls OpenAll.
			Button("Emotes", canvas, emotes.OpenAll);
			// Four buttons, Emote1 to Emote4, are made with no click action and get one below.
			// Each EmoteButton reuses the Image and the SLayout that Button put on the same
			// object.
			emotes.buttons = Enumerable.Range(1, 4).Select(i =>
			{
				var button = Button("Emote" + i, canvas, null);
				var trigger = button.gameObject.AddComponent<EventTrigger>();
				// A tap reaches the trigger as a pointer down.
				button.onClick.AddListener(() => trigger.OnPointerDown(null));
				return new EmoteButton { trigger = trigger, im = button.GetComponent<Image>(), icon = B.Blank<Sprite>(), sl = button.GetComponent<SLayout>() };
			}).ToArray();
			emotes.emoteLeft = Taunt("EmoteLeft");
			emotes.emoteRight = Taunt("EmoteRight");
		}

		/// <summary>
		/// Builds one taunt as a root object with a SpriteRenderer and an EmoteIcon, outside every
		/// canvas. It stays inactive until it is shown, and emoteLiveTime is 1.5.
		/// </summary>
		static GameObject Taunt(string name)
		{
			var go = B.Go(name, null, typeof(SpriteRenderer));
			var icon = go.AddComponent<EmoteIcon>();
			icon.animTime = 0.2f;
			icon.emoteLiveTime = 1.5f;
			go.SetActive(false);
			return go;
		}

		/// <summary>The pause menu: sound switches, the control layouts, info, flee.</summary>
		static GameSettingsMenu Settings(ResultsHandler rh)
		{
			// The pause menu lives on its own canvas. ResultsHandler keeps that canvas as
			// settingsCanvas, which Results reads later for the results settings button and the
			// energy handler.
			rh.settingsCanvas = B.Canvas("SettingsCanvas");
			var canvas = rh.settingsCanvas.transform;
			var menu = canvas.gameObject.AddComponent<GameSettingsMenu>();
			// The pooler starts with an empty list of items.
			canvas.gameObject.AddComponent<UIPooler>().itemsToPool = new System.Collections.Generic.List<UIPoolItem>();
			menu.hideAnimTime = menu.scaleAnimTime = 0.2f;
			menu.blocker = Layout("Blocker", canvas);
			// buttonsToHide holds the SideMenu layout alone.
			menu.buttonsToHide = new[] { Layout("SideMenu", canvas) };
			menu.settingsBanner = Layout("SettingsBanner", canvas);
			menu.achievementsBanner = Layout("AchievementsBanner", canvas);
			menu.questsBaner = Layout("QuestsBanner", canvas);
			menu.noInternetBanner = Layout("NoInternet", canvas);
			menu.noInternetInner = Layout("NoInternetInner", menu.noInternetBanner.transform);
			menu.closeNoInternet = B.Button("CloseNoInternet", menu.noInternetBanner.transform, menu.CloseNoInternet);
			menu.achButton = B.Button("Achievements", menu.settingsBanner.transform);
			menu.questButton = B.Button("Quests", menu.settingsBanner.transform);
			menu.redButton = B.Image("AchievementsRed", canvas).gameObject;
			menu.questRedButton = B.Image("QuestsRed", canvas).gameObject;
			menu.achPanelsParent = (RectTransform)B.Go("AchievementRows", menu.achievementsBanner.transform, typeof(RectTransform)).transform;
			menu.questPanelParent = B.Go("QuestRows", menu.questsBaner.transform, typeof(RectTransform)).transform;
			// The scroll view's content is the achievement rows parent, so those rows are what
			// scrolls.
			menu.scroll = B.Go("AchievementScroll", menu.achievementsBanner.transform, typeof(RectTransform)).AddComponent<ScrollRect>();
			menu.scroll.content = menu.achPanelsParent;

			var banner = menu.settingsBanner.transform;
			var s = banner.gameObject.AddComponent<GameSettings>();
			menu.settings = s;
			s.sSettings = menu.settingsBanner;
			s.normalBG = B.Blank<Sprite>();
			s.selectedBG = B.Blank<Sprite>();
			// Each (type, name) pair becomes one button named by Item2 and tagged with Item1, in
			// the order music, sound, vibration.
			s.buttons = new[] { (SettingType.music, "Music"), (SettingType.sound, "Sound"), (SettingType.vibro, "Vibration") }.Select(t =>
			{
				var b = B.Button(t.Item2, banner);
				return new SettingButton { type = t.Item1, button = b, image = b.GetComponent<Image>(), onSprite = B.Blank<Sprite>(), offSprite = B.Blank<Sprite>() };
			}).ToArray();
			// The four control buttons map one to one onto the four InputType layouts, and each
			// gets its own Animator.
			s.inputButtons = new[] { (InputType.fixedJoysticks, "FixedJoysticks"), (InputType.floatJoysticks, "FloatJoysticks"), (InputType.moveAndShoot, "MoveAndShoot"), (InputType.joyAndButs, "JoyAndButtons") }.Select(t =>
			{
				var b = B.Button(t.Item2, banner);
				return new InputSelectButton { type = t.Item1, button = b, image = b.GetComponent<Image>(), anim = b.gameObject.AddComponent<Animator>() };
			}).ToArray();
			s.info = B.Button("Info", banner);
			s.flee = B.Button("Flee", banner);
			s.restoreButton = B.Button("Restore", banner).gameObject;
			// The close button is not stored; it calls ClosePanels on the menu.
			B.Button("CloseSettings", banner, menu.ClosePanels);
			s.infoBG = Layout("InfoBG", banner);
			s.infoBanner = Layout("InfoBanner", s.infoBG.transform);
			s.infoText = B.Text("InfoText", s.infoBanner.transform);
			B.Button("CloseInfo", s.infoBanner.transform, s.CloseInfo);
			return menu;
		}

		/// <summary>The slide that ends a round, the results panel with the chest, the fader, and the coins, energy,
		/// rank and achievement parts the results use.</summary>
		static void Results(ResultsHandler rh)
		{
			// The slide is a separate canvas. Its Animator and SlidePanelMiddle sit on the same
			// object, and Unity delivers the clip's animation events to the components of that
			// object.
			var slide = B.Canvas("SlidePanel");
			rh.slidePanel = slide.gameObject;
			slide.gameObject.AddComponent<SlidePanelMiddle>();
			rh.endAnim = slide.gameObject.AddComponent<Animator>();
			rh.endAnim.runtimeAnimatorController = SlideAnimation();

			rh.gameOverCanvas = B.Canvas("GameOverCanvas");
			var canvas = rh.gameOverCanvas.transform;
			rh.UIBG = new[] { B.Image("ResultsBG", canvas), B.Image("ResultsPanelBG", canvas) };
			rh.UIheader = B.Image("ResultsHeader", canvas);
			rh.UIplatform = B.Image("ResultsPlatform", canvas);
			rh.auraPos = B.Go("Aura", canvas, typeof(RectTransform)).transform;
			rh.charPosition = B.Go("CharacterPosition", canvas, typeof(RectTransform)).transform;
			rh.yOffset = -1f;
			rh.screenshotThumb = B.Image("Screenshot", canvas);
			rh.pointsNum = B.Text("Points", canvas);
			rh.underCoinsPoints = B.Text("UnderCoinsPoints", canvas);
			rh.mpStatusText = B.Text("Status", canvas);
			rh.chest = B.Image("Chest", canvas).gameObject;
			rh.coins = B.Go("CoinsPlate", canvas, typeof(RectTransform));
			rh.rightPanelСoinsText = B.Text("ClaimedCoins", rh.coins.transform);
			rh.coinsHandle = canvas.gameObject.AddComponent<CoinsHandler>();
			rh.coinsHandle.coinsText = B.Text("Coins", canvas);
			// The coin effect is built with playOnAwake off, so it does not start when the results
			// canvas does.
			rh.coinsHandle.plateAddCoinsEffect = Prefabs.Particles(B.Go("CoinsEffect", canvas), playOnAwake: false);
			// Exit is the main button. The Share button is not stored.
			rh.mainBut = Button("Exit", canvas, rh.ExitGame);
			rh.nextButton = Button("Next", canvas, rh.Next);
			Button("Share", canvas, rh.Share);
			rh.sideButtons = B.Go("ResultsSideButtons", canvas, typeof(RectTransform));
			// The lambda looks the menu up on rh.settingsCanvas at click time. Settings has set
			// that canvas before Results runs.
			Button("ResultsSettings", rh.sideButtons.transform, () => rh.settingsCanvas.GetComponent<GameSettingsMenu>().OpenSettings());

			rh.chestBanner = Layout("ChestBanner", canvas);
			var chest = rh.chestBanner.transform;
			rh.chestBanChest = B.Go("ChestOpening", chest, typeof(RectTransform));
			B.Go("ChestAnimation", rh.chestBanChest.transform, typeof(Animator));
			var shockwave = B.Go("Shockwave", rh.chestBanChest.transform);
			// The shockwave uses the Callback stop action, so Unity calls OnParticleSystemStopped
			// on scripts of the same object. GameOverSWCallBack is added to that object for this
			// reason.
			Prefabs.Particles(shockwave, 1f, ParticleSystemStopAction.Callback);
			shockwave.AddComponent<GameOverSWCallBack>();
			rh.buttons = B.Go("ChestButtons", chest, typeof(RectTransform));
			rh.claimButton = Button("Claim", rh.buttons.transform, rh.Claim);
			rh.claim2Button = Button("DoubleClaim", rh.buttons.transform, rh.Claim2);
			rh.chestOpenButton = Button("OpenChest", chest, rh.ChestOpen);
			rh.addCoins = Prefabs.Particles(B.Go("AddCoins", chest), playOnAwake: false);

			// Flee and the energy shop find the energy counter while the results are still hidden.
			rh.timeChecker = rh.settingsCanvas.gameObject.AddComponent<EnergyHandler>();
			// The energy texts sit in the results canvas, while their EnergyHandler sits on the
			// settings canvas object.
			var energy = B.Go("Energy", canvas, typeof(RectTransform)).transform;
			rh.timeChecker.energyText = B.Text("EnergyCount", energy);
			rh.timeChecker.timerText = B.Text("EnergyTimer", energy);
			rh.timeChecker.noInternet = B.Text("NoInternet", energy, "no internet").gameObject;
			// The no-internet text starts hidden.
			rh.timeChecker.noInternet.SetActive(false);
			rh.timeChecker.addEnergyEffect = Prefabs.Particles(B.Go("EnergyEffect", energy), playOnAwake: false);
			// The energy shop comes from the same builder the menu uses; its result is not kept
			// here.
			MenuCore.EnergyShop(canvas);
			rh.rankBadge = MenuProgress.RankBadge(canvas);
			// The achievements popup gets the slide panel object as slidePlane.
			rh.achievements = NewAchievements(canvas, rh.slidePanel);

			// The fader has a canvas of its own and uses that canvas's raycaster. The fade image
			// holds a background layout with an Image and the loading fill, and fadeTime is 0.3.
			var fader = B.Canvas("Fader");
			rh.fader = fader.gameObject.AddComponent<FaderToLevel>();
			rh.fader.raycaster = fader.GetComponent<GraphicRaycaster>();
			rh.fader.image = B.Go("FadeImage", fader.transform, typeof(RectTransform));
			Layout("FadeBG", rh.fader.image.transform).gameObject.AddComponent<Image>();
			rh.fader.fill = B.Image("LoadingFill", rh.fader.image.transform);
			rh.fader.fadeTime = 0.3f;
		}

		/// <summary>The slide across the screen: its events reset time, change the scene mid-way and end it.</summary>
		static RuntimeAnimatorController SlideAnimation()
		{
			// The clip is one unit long with three events, each called by name on the slide
			// object: ResetTimeScale at 0, Middle at 0.5 and End at 1.
			var clip = new AnimationClip { name = "Slide", m_Length = 1f };
			clip.m_Events.Add((0f, "ResetTimeScale"));
			clip.m_Events.Add((0.5f, "Middle"));
			clip.m_Events.Add((1f, "End"));
			var controller = B.Blank<RuntimeAnimatorController>();
			controller.m_Clips = new[] { clip };
			return controller;
		}

		/// <summary>The popup of the achievements and quests reached in the fight.</summary>
		static AchievementList NewAchievements(Transform canvas, GameObject slide)
		{
			var list = Layout("NewAchievements", canvas).gameObject.AddComponent<AchievementList>();
			list.slidePlane = slide;
			list.maxIconsOnLayout = 4;
			list.panelAnimTime = 0.2f;
			list.waitBetween = 0.3f;
			list.redButton = B.Image("NewAchievementsRed", list.transform).gameObject;
			list.newAchPanel = Layout("NewAchievementsPanel", list.transform);
			list.tapeS = new[] { Layout("NewAchievementsTape", list.newAchPanel.transform) };
			list.vertGroup = B.Go("NewAchievementsRows", list.newAchPanel.transform, typeof(RectTransform)).AddComponent<VerticalLayoutGroup>();
			list.achLayout = B.Go("NewAchievementIcons", list.vertGroup.transform, typeof(RectTransform)).transform;
			list.questLayout = B.Go("NewQuestIcons", list.vertGroup.transform, typeof(RectTransform)).AddComponent<HorizontalLayoutGroup>();
			list.iconHolder = Prefabs.Get("AchievementIconHolder");
			// The chained assignment gives the same prefab to all three medal fields and to the
			// quest icon.
			list.bronze = list.silver = list.gold = list.questIcon = Prefabs.Get("AchievementIcon");
			return list;
		}
	}
}
