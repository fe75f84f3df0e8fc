// The Menu scene's core: the coins, souls and energy counters, the bank (MiniBank) and the
// real-money shop, the energy shop, the level packs, the pack offers, the main menu (Menu) with its
// play buttons and side buttons, the menu tutorial (CustomMenuManager), the settings (GameSettingsMenu,
// GameSettings) with the empty achievements and quests banners that MenuProgress fills, the fader,
// the PlayFab log-in and statistics, and the character store (MenuCoreStore.cs).
using System.Collections.Generic;
using CustomMenu;
using Ragdoll.Menu;
using Ragdoll.Menus;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
	/// <summary>Currencies, shops, the menu's buttons and panels, settings, the character store.</summary>
	public static partial class MenuCore
	{
		/// <summary>
		/// Builds the menu core under the canvas, and the order of steps matters. The shop exists
		/// before MiniBank and the shop button use it, and the energy shop exists before the energy
		/// counter's no-internet text goes into its panel. The level packs exist before their
		/// button, and the settings menu before Settings fills it.
		/// </summary>
		public static void Build(Transform canvas)
		{
			var top = Ui("TopBar", canvas);
			var coins = B.Add<CoinsHandler>("CoinsHandler", top.transform);
			coins.coinsText = B.Text("Coins", coins.transform, "0");
			coins.plateAddCoinsEffect = Particles("CoinsEffect", coins.transform);
			var souls = B.Add<SoulsHandler>("SoulsHandler", top.transform);
			souls.soulsText = B.Text("Souls", souls.transform, "0");
			souls.plateAddSoulsEffect = Particles("SoulsEffect", souls.transform);
			var energyHolder = Ui("EnergyHolder", top.transform);
			var energy = energyHolder.AddComponent<EnergyHandler>();
			energy.energyText = B.Text("Energy", energyHolder.transform, "0");
			energy.timerText = B.Text("EnergyTimer", energyHolder.transform);
			energy.addEnergyEffect = Particles("EnergyEffect", energyHolder.transform);
			// onUpdate is set only on the menu's energy counter; the results screen's
			// EnergyHandler in LevelScene does not set it.
			energy.onUpdate = true;

			var shop = Shop(canvas);
			B.Add<MiniBank>("MiniBank", canvas).shop = shop;
			var energyShop = EnergyShop(canvas);
			// The energy counter's no-internet text lives inside the energy shop's panel, next to
			// the video offer.
			energy.noInternet = B.Text("EnergyNoInternet", energyShop.energyPanel.transform, "No connection: no videos").gameObject;
			B.Button("EnergyButton", energyHolder.transform, energyShop.OpenEnergy);
			var packs = LevelPacks(canvas);
			PackOffers(canvas);

			var main = Ui("MainMenu", canvas);
			var menu = B.Add<Menu>("Menu", canvas);
			B.Set(menu, "hideTime", 0.3f);
			B.Set(menu, "buttonOffset", 20f);
			B.Set(menu, "EnergyHolderUI", energyHolder);
			// The play buttons pass fixed numbers to CharStore: PlayBot 1, PlayFriend 2,
			// PlayTwoBots 3, PlayCoop 4 and PlayOneBotOnline 5. The order of these lines is not
			// the order of the numbers.
			var bot = B.Button("PlayBot", main.transform, () => menu.CharStore(1));
			var friend = B.Button("PlayFriend", main.transform, () => menu.CharStore(2));
			var coop = B.Button("PlayCoop", main.transform, () => menu.CharStore(4));
			var twoBots = B.Button("PlayTwoBots", main.transform, () => menu.CharStore(3));
			var oneBot = B.Button("PlayOneBotOnline", main.transform, () => menu.CharStore(5));
			// Only the bot, friend and coop buttons get a ButtonAnimationHandler, each with a new
			// Animator on that button.
			B.Set(menu, "buttonBot", Pressed(bot));
			B.Set(menu, "buttonFriend", Pressed(friend));
			B.Set(menu, "buttonCooP", Pressed(coop));
			B.Set(menu, "friend", friend);
			B.Set(menu, "coop", coop);
			// The packs button opens the pack panel and is also handed back to PackSelect as
			// selectButton.
			var packsButton = B.Button("LevelPacksButton", main.transform, packs.ShowPanel);
			packs.selectButton = packsButton;
			var shopButton = B.Button("ShopButton", main.transform, shop.OpenShop);
			// CheckInternet is a second listener on the shop button, added after the one that
			// opens the shop.
			shopButton.onClick.AddListener(shop.CheckInternet);
			// PlayFabLogin gets the friend button as mpButton.
			B.Add<PlayFabLogin>("PlayFabLogin", canvas).mpButton = friend;
			B.Add<PlayFabStats>("PlayFabStats", canvas);

			var settingsMenu = B.Add<GameSettingsMenu>("GameSettingsMenu", canvas);
			settingsMenu.gameObject.AddComponent<UIPooler>().itemsToPool = new List<UIPoolItem>();
			var side = Ui("SideButtons", canvas);
			// SideButton returns the SLayout, so the Button is fetched with GetComponent where a
			// field needs it. All three side buttons go into buttonsToHide.
			var settingsButton = SideButton("Settings", side, settingsMenu.OpenSettings);
			var questsButton = SideButton("Quests", side, settingsMenu.OpenQuests);
			var achButton = SideButton("Achievements", side, settingsMenu.OpenAchievements);
			settingsMenu.questRedButton = B.Image("QuestsNew", questsButton.transform).gameObject;
			settingsMenu.redButton = B.Image("AchievementsNew", achButton.transform).gameObject;
			settingsMenu.questButton = questsButton.GetComponent<Button>();
			settingsMenu.achButton = achButton.GetComponent<Button>();
			settingsMenu.buttonsToHide = new[] { settingsButton, questsButton, achButton };
			settingsMenu.hideAnimTime = 0.3f;
			settingsMenu.widthOffset = 20f;
			settingsMenu.scaleAnimTime = 0.2f;
			Settings(settingsMenu);
			B.Set(menu, "Settings", Side(settingsButton));
			B.Set(menu, "Quests", Side(questsButton));
			B.Set(menu, "Achievements", Side(achButton));

			// The store is built after Menu exists and receives it together with both currency
			// handlers.
			var store = Store(canvas, menu, coins, souls);
			B.Set(menu, "characterStoreBackButton", Side(store.back));
			// StoreAnimationHandler gets three things: a new Animator on the main menu as holder,
			// the store holder's Animator running StoreAnimation, and the seven main-menu buttons.
			var storeHandler = new StoreAnimationHandler();
			B.Set(storeHandler, "holder", main.AddComponent<Animator>());
			var storeAnimator = store.holder.AddComponent<Animator>();
			storeAnimator.runtimeAnimatorController = StoreAnimation();
			B.Set(storeHandler, "storeHolder", storeAnimator);
			B.Set(storeHandler, "buttons", new[] { bot, friend, coop, twoBots, oneBot, packsButton, shopButton });
			B.Set(menu, "storeHandler", storeHandler);
			B.Set(menu, "store", store.characters);
			B.Set(menu, "scrollPositionController", store.scroll);

			// Every tutorial blocker and arrow passes through Off, so each starts inactive. The
			// reward list holds the seven main buttons and the three side buttons.
			var tutorial = B.Add<CustomMenuManager>("CustomMenuManager", canvas);
			B.Set(tutorial, "blocker", Off(B.Image("TutorialBlocker", canvas).gameObject));
			B.Set(tutorial, "buttonsForRerwards", new List<Button> { bot, friend, coop, twoBots, oneBot, packsButton, shopButton,
				settingsButton.GetComponent<Button>(), questsButton.GetComponent<Button>(), achButton.GetComponent<Button>() });
			B.Set(tutorial, "buttonsForShop", new List<Button> { store.back.GetComponent<Button>(), store.characters.buttonsSouls });
			B.Set(tutorial, "ShopBlocker", Off(B.Image("ShopTutorialBlocker", store.holder.transform).gameObject));
			B.Set(tutorial, "ArrowBonus", Off(B.Image("ArrowBonus", canvas).gameObject));
			B.Set(tutorial, "arrowSMBuyAndPlay", Off(B.Image("ArrowBuyAndPlay", store.holder.transform).gameObject));
			B.Set(tutorial, "dailyClaimArrow", Off(B.Image("ArrowDailyClaim", canvas).gameObject));
			B.Set(tutorial, "rouletteClaimArrow1", Off(B.Image("ArrowRouletteClaim1", canvas).gameObject));
			B.Set(tutorial, "rouletteClaimArrow2", Off(B.Image("ArrowRouletteClaim2", canvas).gameObject));

			var fader = B.Add<FaderToLevel>("Fader", canvas);
			// This fader shares the menu canvas's raycaster, while the level's fader has a canvas
			// of its own.
			fader.raycaster = canvas.GetComponent<GraphicRaycaster>();
			fader.image = Ui("FaderImage", fader.transform);
			fader.image.AddComponent<Image>();
			fader.image.AddComponent<SLayout>();
			fader.fill = B.Image("FaderFill", fader.image.transform);
			fader.fill.gameObject.AddComponent<SLayout>();

			// The cheat button starts inactive through Off. The cheat menu's four buttons call the
			// add-souls, rank-up, rank-down and close methods.
			var cheat = B.Add<SoulsCheatButton>("SoulsCheat", canvas);
			var cheatMenu = Ui("CheatMenu", cheat.transform);
			B.Set(cheat, "cheatMenu", cheatMenu);
			B.Set(cheat, "button", Off(B.Button("CheatButton", cheat.transform, cheat.OpenCheatMenu)));
			B.Set(cheat, "rankText", B.Text("CheatStars", cheatMenu.transform));
			B.Set(cheat, "realRankText", B.Text("CheatRank", cheatMenu.transform));
			B.Button("CheatAddSouls", cheatMenu.transform, cheat.GetTwoHandredSouls);
			B.Button("CheatRankUp", cheatMenu.transform, cheat.AddRank);
			B.Button("CheatRankDown", cheatMenu.transform, cheat.DescreaseRank);
			B.Button("CheatClose", cheatMenu.transform, cheat.CloseCheatMenu);
		}

		/// <summary>
		/// Builds the real-money shop. The local Product function turns each product into one
		/// IAPButton with its productId and purchase handler, and collects it for iappbuttons.
		/// </summary>
		static RealMoneyShop Shop(Transform canvas)
		{
			var shop = B.Add<RealMoneyShop>("Shop", canvas);
			shop.animTime = 0.3f;
			shop.panelS = Panel("ShopPanel", shop.transform);
			B.Text("ShopTitle", shop.panelS.transform, "Shop");
			var buy = new List<IAPButton>();
			void Product(string id, System.Action<Product> grant)
			{
				var b = B.Button("Buy" + id, shop.panelS.transform).gameObject.AddComponent<IAPButton>();
				b.productId = id;
				b.onPurchaseComplete += grant;
				buy.Add(b);
			}
			// The four soul amounts give the ids Souls105 to Souls2940, and each button is named
			// Buy plus its id, for example BuySouls630. All four are granted through BuySouls, and
			// with the three named products the shop has seven buttons.
			foreach (var souls in new[] { "105", "630", "1365", "2940" }) Product("Souls" + souls, shop.BuySouls);
			Product("Souls7875NoAds", shop.BuySoulsAndNoAds);
			Product("PremiumWeek", shop.BuySoulsNoAdsPremiumWeek);
			Product("PremiumMonth", shop.BuySoulsNoAdsPremiumMonth);
			B.Set(shop, "iappbuttons", buy.ToArray());
			B.Button("ShopClose", shop.panelS.transform, shop.CloseShop);
			return shop;
		}

		/// <summary>The energy shop (BuyCoinsEnergy), in the menu and on the results screen.</summary>
		internal static BuyCoinsEnergy EnergyShop(Transform canvas)
		{
			var shop = B.Add<BuyCoinsEnergy>("EnergyShop", canvas);
			shop.scaleTime = 0.2f;
			shop.blocker = B.Button("EnergyBlocker", shop.transform, shop.ClosePanelBgButton).gameObject;
			shop.energyPanel = Panel("EnergyPanel", shop.transform);
			var panel = shop.energyPanel.transform;
			shop.bloodAnim = Ui("EnergyBlood", panel).AddComponent<Animator>();
			shop.energyAdd = new[] { Particles("EnergyAddEffect", panel) };
			// Offer builds one buy button. The video offer gets no price text, so its price field
			// is null.
			BuyEnergyButtonSetup Offer(string name, BuyEnergyButtonType type, int energy, int price)
			{
				var button = B.Button(name, panel);
				return new BuyEnergyButtonSetup
				{
					type = type, buyButton = button, energyAmountInt = energy, priceInt = price,
					energyAmount = B.Text(name + "Amount", button.transform),
					price = type == BuyEnergyButtonType.video ? null : B.Text(name + "Price", button.transform)
				};
			}
			// Left gives 2 energy for 200 coins, middle gives 5 for 20 souls, and right gives 1
			// for a video at price 0.
			shop.left = Offer("BuyEnergyCoins", BuyEnergyButtonType.coins, 2, 200);
			shop.middle = Offer("BuyEnergySouls", BuyEnergyButtonType.souls, 5, 20);
			shop.right = Offer("BuyEnergyVideo", BuyEnergyButtonType.video, 1, 0);
			B.Button("EnergyClose", panel, shop.CloseEnergy);
			return shop;
		}

		static PackSelect LevelPacks(Transform canvas)
		{
			var packs = B.Add<PackSelect>("LevelPacks", canvas);
			packs.scaleTime = 0.2f;
			packs.blocker = Off(B.Image("PacksBlocker", packs.transform).gameObject);
			packs.selectPanel = Panel("PacksPanel", packs.transform);
			// Names come from the pack's enum name, so Asia gives the image Asia with the
			// AsiaBuyCoins, AsiaBuySouls and AsiaSelect buttons. The selected text and the
			// particles start inactive.
			ButtonSetup Pack(LevelPackType type, int coins, int souls)
			{
				var image = B.Image(type.ToString(), packs.selectPanel.transform);
				var setup = new ButtonSetup
				{
					type = type, coinsPrice = coins, soulsPrice = souls, buttonImage = image,
					selectButtonSprite = B.Blank<Sprite>(), openSprite = B.Blank<Sprite>(), closedSprite = B.Blank<Sprite>(),
					buyCoinsButton = B.Button(type + "BuyCoins", image.transform), buySoulsButton = B.Button(type + "BuySouls", image.transform),
					selectButton = B.Button(type + "Select", image.transform),
					selectedText = Off(B.Text(type + "Selected", image.transform, "selected")),
					anim = image.gameObject.AddComponent<Animator>(), particles = Off(Ui(type + "Particles", image.transform))
				};
				// The price texts are created under the buy buttons but are not stored in the
				// setup.
				B.Text(type + "CoinsPrice", setup.buyCoinsButton.transform);
				B.Text(type + "SoulsPrice", setup.buySoulsButton.transform);
				return setup;
			}
			// Prices rise by 500 coins and 20 souls per pack, from Asia at 1000 and 40 to Space at
			// 2500 and 100.
			packs.asia = Pack(LevelPackType.Asia, 1000, 40);
			packs.city = Pack(LevelPackType.City, 1500, 60);
			packs.fantasy = Pack(LevelPackType.Fantasy, 2000, 80);
			packs.space = Pack(LevelPackType.Space, 2500, 100);
			B.Button("PacksClose", packs.selectPanel.transform, packs.ClosePanel);
			return packs;
		}

		static void PackOffers(Transform canvas)
		{
			var offers = B.Add<PackTransition>("PackOffers", canvas);
			// Each offer's banner starts inactive. Its product id is the lowercased name plus
			// _pack, so Starter buys starter_pack, and a completed purchase goes to that pack's
			// Buy.
			Pack Offer(string name, PackType type)
			{
				var pack = B.Add<Pack>(name + "Pack", offers.transform);
				B.Set(pack, "type", type);
				pack.banner = Off(Ui(name + "Banner", pack.transform));
				B.Text(name + "Title", pack.banner.transform, name + " pack");
				var buy = B.Button("Buy" + name, pack.banner.transform).gameObject.AddComponent<IAPButton>();
				buy.productId = name.ToLower() + "_pack";
				buy.onPurchaseComplete += pack.Buy;
				B.Button(name + "Close", pack.banner.transform, pack.Close);
				return pack;
			}
			offers.starter = Offer("Starter", PackType.Starter);
			offers.master = Offer("Master", PackType.Master);
			// Both pack buttons start inactive, and PackEnabler receives the two packs.
			offers.starterButton = Off(B.Button("StarterPackButton", offers.transform));
			offers.masterButton = Off(B.Button("MasterPackButton", offers.transform));
			offers.gameObject.AddComponent<PackEnabler>().packs = new[] { offers.starter, offers.master };
		}

		/// <summary>
		/// Fills the menu made in Build, in this order: the settings banner with its toggles, info
		/// panel and control buttons; then the achievements and quests banners, whose content
		/// parents stay empty; then the no-internet banner.
		/// </summary>
		static void Settings(GameSettingsMenu menu)
		{
			menu.blocker = Panel("Blocker", menu.transform);
			menu.blocker.gameObject.AddComponent<Image>();
			menu.settingsBanner = Panel("SettingsBanner", menu.transform);
			var banner = menu.settingsBanner.transform;
			var settings = menu.settings = banner.gameObject.AddComponent<GameSettings>();
			settings.sSettings = menu.settingsBanner;
			B.Text("SettingsTitle", banner, "game settings");
			SettingButton Toggle(string name, SettingType type)
			{
				var button = B.Button(name, banner);
				return B.Blanks(new SettingButton { type = type, button = button, image = button.GetComponent<Image>() });
			}
			settings.buttons = new[] { Toggle("MusicButton", SettingType.music), Toggle("SoundButton", SettingType.sound), Toggle("VibroButton", SettingType.vibro) };
			settings.info = B.Button("InfoButton", banner);
			settings.flee = B.Button("FleeButton", banner);
			// The restore-purchases button starts inactive.
			settings.restoreButton = Off(B.Button("RestorePurchases", banner).gameObject);
			settings.infoBG = Panel("InfoBackground", banner);
			settings.infoBG.gameObject.AddComponent<Image>();
			settings.infoBanner = Panel("InfoBanner", settings.infoBG.transform);
			settings.infoText = B.Text("InfoText", settings.infoBanner.transform);
			B.Button("InfoClose", settings.infoBanner.transform, settings.CloseInfo);
			settings.normalBG = B.Blank<Sprite>();
			settings.selectedBG = B.Blank<Sprite>();
			InputSelectButton Controls(string name, InputType type)
			{
				var button = B.Button(name, banner);
				return new InputSelectButton { type = type, button = button, image = button.GetComponent<Image>(), anim = button.gameObject.AddComponent<Animator>() };
			}
			// The four control buttons map onto the four InputType layouts, each with its own
			// Animator, as in the level's pause menu.
			settings.inputButtons = new[] { Controls("ControlsFixed", InputType.fixedJoysticks), Controls("ControlsFloat", InputType.floatJoysticks),
				Controls("ControlsMoveAndShoot", InputType.moveAndShoot), Controls("ControlsJoystickAndButtons", InputType.joyAndButs) };
			B.Button("SettingsClose", banner, menu.CloseSettings);

			menu.achievementsBanner = Panel("AchievementsBanner", menu.transform);
			B.Text("AchievementsTitle", menu.achievementsBanner.transform, "achievements");
			menu.scroll = Ui("AchievementsScroll", menu.achievementsBanner.transform).AddComponent<ScrollRect>();
			// The achievements content is both a child of the scroll view and its content, so the
			// rows scroll inside it.
			menu.achPanelsParent = (RectTransform)Ui("AchievementsContent", menu.scroll.transform).transform;
			menu.scroll.content = menu.achPanelsParent;
			B.Button("AchievementsBack", menu.achievementsBanner.transform, menu.CloseAchievements);
			menu.questsBaner = Panel("QuestsBanner", menu.transform);
			B.Text("QuestsTitle", menu.questsBaner.transform, "daily quests");
			menu.questPanelParent = Ui("QuestsContent", menu.questsBaner.transform).transform;
			B.Button("QuestsBack", menu.questsBaner.transform, menu.CloseQuests);

			menu.noInternetBanner = Panel("NoInternet", menu.transform);
			menu.noInternetBanner.gameObject.AddComponent<Image>();
			menu.noInternetInner = Panel("NoInternetInner", menu.noInternetBanner.transform);
			B.Text("NoInternetText", menu.noInternetInner.transform, "No internet connection");
			menu.closeNoInternet = B.Button("NoInternetClose", menu.noInternetInner.transform, menu.CloseNoInternet);
		}

		static GameObject Ui(string name, Transform parent)
		{
			return B.Go(name, parent, typeof(RectTransform));
		}

		static SLayout Panel(string name, Transform parent)
		{
			return Ui(name, parent).AddComponent<SLayout>();
		}

		/// <summary>
		/// Side buttons are fixed at 100 by 100 through sizeDelta. The caller gets the SLayout
		/// added to the button, not the Button.
		/// </summary>
		static SLayout SideButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
		{
			var button = B.Button(name, parent.transform, onClick);
			((RectTransform)button.transform).sizeDelta = new Vector2(100, 100);
			return button.gameObject.AddComponent<SLayout>();
		}

		/// <summary>
		/// Wraps a side button's SLayout in a new SideButtonsAnimatorHandler for Menu's fields.
		/// </summary>
		static SideButtonsAnimatorHandler Side(SLayout button)
		{
			return B.Set(new SideButtonsAnimatorHandler(), "sButton", button);
		}

		/// <summary>
		/// Adds an Animator to the button and wraps it in a new ButtonAnimationHandler.
		/// </summary>
		static ButtonAnimationHandler Pressed(Button button)
		{
			return new ButtonAnimationHandler { animator = button.gameObject.AddComponent<Animator>() };
		}

		/// <summary>
		/// Unlike Prefabs.Particles in the level builder, this makes no play-on-awake choice.
		/// </summary>
		static ParticleSystem Particles(string name, Transform parent)
		{
			return B.Go(name, parent).AddComponent<ParticleSystem>();
		}

		/// <summary>
		/// Deactivates a GameObject, or the GameObject of a Component, and returns the same
		/// argument so it can be used inline. A null argument, or one that is neither kind, such as
		/// a Sprite, ends in a NullReferenceException.
		/// </summary>
		static T Off<T>(T obj) where T : Object
		{
			(obj as GameObject ?? (obj as Component).gameObject).SetActive(false);
			return obj;
		}
	}
}
