// The saves over a restart, the menu, coins, souls, energy, shops, settings, the character store and starting a match.
using System;
using Ragdoll.Menu;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Boots the game into the menu from a written settings.json and drives it with host commands.
	/// The tests check what the screen prints and what PlayerGlobalSettings holds, often again
	/// after Restart, so values must come back from the saves. StartInMenu seeds a returning
	/// player's save with extra fields, and Focus swipes the store carousel to a hero. BankIsOpen
	/// and Shows read the screen dump. The tests cover the daily bonus, coins, souls and energy,
	/// the shops and the bank, settings, the menu tutorial, the store's unlock paths, premium
	/// heroes and the path from Play to a bot level.
	/// </summary>
	public class MenuTests : GameTest
	{
		/// <summary>A returning player's game (with these settings.json fields added), in the menu.</summary>
		protected void StartInMenu(string settings = "")
		{
			// The extra fields go inside the braces, so each starts with a comma, as ",
			// \"energy\": 0".
			System.IO.File.WriteAllText(System.IO.Path.Combine(SaveFolder, "settings.json"),
				"{\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true" + settings + "}");
			Start();
			Run("wait 3");
			Assert.Equal("Menu", Scene());
		}

		protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
		protected static PlayerGlobalSettings Saved { get { return PlayerGlobalSettings.Instance; } }
		/// <summary>
		/// Finds the hero's object by the type's name and returns its Character component.
		/// </summary>
		static Character Hero(HeroType type) { return GameObject.Find(type.ToString()).GetComponent<Character>(); }
		/// <summary>
		/// The bank counts as open when its BuySouls105 button is on screen.
		/// </summary>
		protected bool BankIsOpen() { return Screen().Contains("button BuySouls105"); }
		/// <summary>Whether `screen` printed this whole line.</summary>
		protected static bool Shows(string screen, string line) { return Array.Exists(screen.Split('\n'), l => l.TrimEnd('\r') == line); }

		/// <summary>Swipes the store's carousel to its first hero, then on to this one.</summary>
		void Focus(HeroType type)
		{
			int index = Find<StoreCharacters>().maker.all.FindIndex(c => c.GetData().characterType == type);
			float width = ((RectTransform)Find<ScrollPositionController>().transform).rect.width;
			// A large positive swipe lands on the first hero, then -index × width moves index
			// pages: index 3 at width 800 swipes -2400. The invariant culture keeps a dot as the
			// decimal point.
			Run("swipe ScrollView 100000", "wait 0.5", "swipe ScrollView " + (-index * width).ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 0.5");
		}

		[Fact]
		public void TheMenuLoadsWithItsCurrenciesAndSettingsAndRunsWithoutErrors()
		{
			StartInMenu();
			int errors = Debug.errorCount;
			Run("wait 5");
			var screen = Screen();
			// A fresh save shows 500 coins and 5 energy.
			Assert.Contains("text Coins: 500", screen);
			Assert.Contains("text Energy: 5", screen);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void TheSettingsAHeroAndTheBotsEncryptedSaveThatTheGameWroteSurviveARestart()
		{
			StartInMenu();
			Run("click DailyBonus", "wait 2", "click DailyClaim", "wait 2", "click PlayBot", "wait 1");
			Focus(HeroType.KungFuNinja);
			Run("click BuyForVideo", "wait 1");
			Focus(HeroType.Man);
			Run("click Play", "wait 6");
			Assert.Equal("Level 1", Scene());
			string bots = System.IO.Path.Combine(SaveFolder, "AIEasy");
			// The field name does not appear in the file's text, yet LoadBinary reads
			// gameWithBotPlayed back as 1 after the restart.
			Assert.DoesNotContain("gameWithBotPlayed", System.IO.File.ReadAllText(bots));
			Restart();
			Run("wait 3");
			// 1000 against the 500 a fresh menu shows; this run's daily claim is the change.
			Assert.Equal(1000, Saved.Points);
			Assert.Equal(1, Hero(HeroType.KungFuNinja).GetData().adsShowed);
			Assert.Equal(1, LoadManager.LoadBinary(ScriptableObject.CreateInstance<ArtificialIntelligence.Data.AIEasy>(), "AIEasy", SaveFolder + "/").gameWithBotPlayed);
		}

		[Fact]
		public void CoinsSpentAreSavedAndSpendingMoreThanTheBalanceOpensTheBankAndChangesNothing()
		{
			StartInMenu(", \"energy\": 0");
			Run("click EnergyButton", "wait 1", "click BuyEnergyCoins", "wait 1");
			// Energy bought with coins took the balance from 500 to 300.
			Assert.Contains("text Coins: 300", Screen());
			Assert.False(BankIsOpen());
			// Spending 301 of 300 opens the bank and leaves the balance at 300, which the restart
			// then reads back.
			Find<CoinsHandler>().AddCoinsAnimation(-301);
			Run("wait 1");
			Assert.True(BankIsOpen());
			Assert.Contains("text Coins: 300", Screen());
			Restart();
			Assert.Equal(300, Saved.Points);
		}

		[Fact]
		public void CoinsAddedCountUpAndAnImmediateOverspendIsRefused()
		{
			StartInMenu();
			var coins = Find<CoinsHandler>();
			coins.AddCoinsAnimation(100);
			Run("wait 0.1");
			// Added coins count up over time: after 0.1 s the label isn't at 600 yet, and after 1
			// s it is.
			Assert.DoesNotContain("text Coins: 600", Screen());
			Run("wait 1");
			Assert.Contains("text Coins: 600", Screen());
			// Spending down to exactly 0 is allowed; one more coin is refused, the balance stays 0
			// and the bank opens.
			coins.AddCoins(-600);
			Assert.Equal(0, Saved.Points);
			coins.AddCoins(-1);
			Assert.Equal(0, Saved.Points);
			Assert.True(BankIsOpen());
		}

		[Fact]
		public void SoulsPayForEnergyAndTooFewOpenTheBank()
		{
			StartInMenu(", \"energy\": 0");
			Run("click EnergyButton", "wait 1", "click BuyEnergySouls", "wait 1");
			Assert.True(BankIsOpen());
			// With no souls the purchase opens the bank and changes neither souls nor energy.
			Assert.Equal(0, Saved.Souls);
			Assert.Equal(0, Saved.Energy);
			Run("click ShopClose", "wait 1");
			Find<SoulsHandler>().AddSoulsAnimation(30);
			Run("wait 1", "click BuyEnergySouls", "wait 1");
			var screen = Screen();
			// One purchase took souls from 30 to 10 and energy from 0 to 5.
			Assert.Contains("text Souls: 10", screen);
			Assert.Contains("text Energy: 5", screen);
			Restart();
			Assert.Equal(10, Saved.Souls);
		}

		[Fact]
		public void TheSoulsCheatShowsOnlyWhenTheServerTurnsItOn()
		{
			StartInMenu();
			Assert.DoesNotContain("button CheatButton", Screen());
			try
			{
				// The finally block resets the static flag so later tests don't see the cheat
				// button.
				StaticSettings.UseCheatForTest = true;
				Run("wait 0.1", "click CheatButton", "click CheatAddSouls", "wait 1");
				Assert.Contains("text Souls: 200", Screen());
				// Stars are read before the rank-up, so the check is that one click adds exactly
				// one star.
				int stars = Find<PlayFabStats>().dataAsset.rankStars;
				Run("click CheatRankUp");
				Assert.Equal(stars + 1, Find<PlayFabStats>().dataAsset.rankStars);
			}
			finally { StaticSettings.UseCheatForTest = false; }
		}

		[Fact]
		public void PlayWithNoEnergyOpensTheEnergyShopWhichFillsUpToFive()
		{
			StartInMenu(", \"energy\": 0, \"souls\": 100");
			Run("click PlayBot", "wait 1", "click Play", "wait 1");
			// With no energy, Play stays in the menu and opens the energy shop instead.
			Assert.Equal("Menu", Scene());
			Assert.Contains("button BuyEnergyVideo", Screen());
			Run("click BuyEnergyVideo", "wait 1", "click BuyEnergyCoins", "wait 1");
			// The video and the coin purchase together took energy from 0 to 3.
			Assert.Contains("text Energy: 3", Screen());
			Run("click BuyEnergySouls", "wait 1", "click BuyEnergySouls", "wait 1");
			Assert.Equal(5, Saved.Energy);
			// Two more soul purchases leave energy at 5 and souls at 80 of 100.
			Assert.Equal(80, Saved.Souls);
		}

		[Fact]
		public void EnergyComesBackOneUnitPerCheckTimeAndStopsAtFive()
		{
			StartInMenu(", \"energy\": 2");
			Saved.TimeEnergy = DateTime.Now.AddMinutes(-25);
			Run("wait 0.1");
			var screen = Screen();
			// Two units came back from the 25 minutes, and the timer shows the wait left for the
			// next one.
			Assert.Contains("text Energy: 4", screen);
			Assert.Contains("text EnergyTimer: 04:5", screen);
			Saved.TimeEnergy = DateTime.Now.AddHours(-5);
			Run("wait 0.1");
			Assert.Contains("text Energy: 5", Screen());
			// At full energy TimeEnergy is set to DateTime.MaxValue; fleeing costs one unit and
			// restarts the clock at now.
			Assert.Equal(DateTime.MaxValue, Saved.TimeEnergy);
			Find<EnergyHandler>().SetFleeEnergy();
			Assert.Equal(4, Saved.Energy);
			Assert.True((DateTime.Now - Saved.TimeEnergy).TotalSeconds < 5);
		}

		[Fact]
		public void ALevelPackBoughtWithCoinsStaysOpenAndCanBeSelected()
		{
			StartInMenu(", \"points\": 1200");
			Run("click LevelPacksButton", "wait 1", "click AsiaBuyCoins", "click CityBuyCoins", "wait 1");
			var screen = Screen();
			// From 1200, Asia was bought and the balance fell to 200; City stayed unbought, so its
			// buy button still shows.
			Assert.Contains("text Coins: 200", screen);
			Assert.Contains("button AsiaSelect", screen);
			Assert.Contains("button CityBuyCoins", screen);
			Run("click AsiaSelect", "click PacksClose", "wait 1", "click LevelPacksButton", "wait 1");
			Assert.DoesNotContain("button AsiaBuyCoins", Screen());
			Restart();
			// After the restart only Asia is in the saved OpenedPacks.
			Assert.Equal(new[] { (int)LevelPackType.Asia }, Saved.OpenedPacks);
		}

		[Fact]
		public void RealMoneyPurchasesFailWithoutBillingAndGrantNothing()
		{
			StartInMenu();
			// Cleared first, so only this test's declined purchases are compared.
			IAPButton.Declined.Clear();
			Run("click ShopButton", "wait 1");
			Assert.True(BankIsOpen());
			var products = new[] { "Souls105", "Souls7875NoAds", "PremiumMonth" };
			foreach (var product in products) Run("click Buy" + product);
			// Each product is declined, in the order clicked.
			Assert.Equal(products, IAPButton.Declined);
			Run("wait 1", "click ShopClose", "wait 1");
			Assert.False(BankIsOpen());
			Assert.Equal(0, Saved.Souls);
			Assert.False(Saved.NoAds);
			Assert.False(Saved.Premium);
			// With the network off, the shop button does not open the bank.
			Run("network off", "click ShopButton", "wait 1");
			Assert.False(BankIsOpen());
		}

		[Fact]
		public void TheStoreOpensFromThePlayButtonsAndClosesWithEscape()
		{
			StartInMenu();
			Run("click PlayBot", "wait 1");
			var screen = Screen();
			// While the store is open, PlayFriend is not interactable; Escape closes the store and
			// brings it back.
			Assert.Contains("button PlayFriend (not interactable)", screen);
			Assert.Contains("text StoreTitle: 胡子先生", screen);
			Assert.True(Find<Menu>().IsStoreActive());
			Run("key Escape 0.1", "wait 1");
			screen = Screen();
			Assert.True(Shows(screen, "button PlayFriend"));
			Assert.DoesNotContain("text StoreTitle", screen);
			// After closing, no plain Play button is left on screen.
			Assert.False(Shows(screen, "button Play"));
			Assert.False(Find<Menu>().IsStoreActive());
		}

		[Fact]
		public void OfflineTheMultiplayerButtonIsOffAndDoesNotOpenTheStore()
		{
			StartInMenu();
			Application.internetReachability = NetworkReachability.NotReachable;
			Run("wait 0.1");
			Assert.Contains("button PlayFriend (not interactable)", Screen());
			// Offline, asking for the store with 2 does not open it.
			Find<Menu>().CharStore(2);
			Assert.False(Find<Menu>().IsStoreActive());
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Run("wait 0.1");
			Assert.True(Shows(Screen(), "button PlayFriend"));
		}

		[Fact]
		public void TheMenuTutorialShopStepBuysTheKawaiiPrincessAndPlaysTheNextTutorial()
		{
			StartInMenu();
			// Setting step 1 and reloading the menu enters the tutorial's shop step, where the
			// energy label is hidden.
			Saved.CustomMenu = 1;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
			Run("wait 1");
			Assert.DoesNotContain("text Energy", Screen());
			Find<CustomMenu.CustomMenuManager>().Claim();
			Run("wait 1");
			Assert.Equal(2, Saved.CustomMenu);
			var screen = Screen();
			Assert.Contains("text StoreTitle: 卡哇伊的公主", screen);
			Assert.Contains("text BuyForCoinsPrice: 300", screen);
			// The blocker is active, so Escape does not close the store.
			Assert.True(GameObject.Find("ShopTutorialBlocker").activeSelf);
			Run("key Escape 0.1", "wait 1");
			Assert.True(Find<Menu>().IsStoreActive());
			Run("click BuyForCoins", "wait 1", "click Play", "wait 2");
			Assert.Equal(3, Saved.CustomMenu);
			// Buying for 300 and playing moves the tutorial to step 3 and loads Tutorial_3.1 with
			// the bought hero, saved as SailorMoon, selected.
			Assert.Equal("Tutorial_3.1", Scene());
			Assert.True(Saved.GetCharacterByType(HeroType.SailorMoon).isSelected);
		}

		[Fact]
		public void TheMenuTutorialsLastClaimLiftsTheBlockerAndStopsAtFour()
		{
			StartInMenu();
			Saved.CustomMenu = 3;
			var tutorial = Find<CustomMenu.CustomMenuManager>();
			// Turn(true) shows the tutorial and makes PlayBot not interactable.
			tutorial.Turn(true);
			Run("wait 0.1");
			Assert.Contains("button PlayBot (not interactable)", Screen());
			tutorial.Claim();
			Run("wait 1.5");
			Assert.Equal(4, Saved.CustomMenu);
			Assert.False(GameObject.Find("Canvas").transform.Find("TutorialBlocker").gameObject.activeSelf);
			Assert.True(Shows(Screen(), "button PlayBot"));
			// A claim at step 4 leaves it at 4.
			tutorial.Claim();
			Assert.Equal(4, Saved.CustomMenu);
		}

		[Fact]
		public void SettingsTogglesAndTheControlLayoutAreSaved()
		{
			StartInMenu();
			Run("click Settings", "wait 1", "click MusicButton", "click VibroButton", "click ControlsFloat", "click SettingsClose", "wait 1");
			Assert.DoesNotContain("button MusicButton", Screen());
			Restart();
			// Music and vibration were switched off while sound was left on; the layout is
			// floatJoysticks.
			Assert.False(Saved.Music);
			Assert.True(Saved.Sound);
			Assert.False(Saved.Vibro);
			Assert.Equal((int)InputType.floatJoysticks, Saved.ControlsType);
			Run("wait 3", "click Settings", "wait 1", "click MusicButton");
			// After the restart, one more click turns the music on again.
			Assert.True(Saved.Music);
		}

		[Fact]
		public void TheStoreShowsTheFocusedHerosNamePriceAndButtons()
		{
			StartInMenu();
			Run("click PlayBot", "wait 1");
			Focus(HeroType.Leia);
			var screen = Screen();
			Assert.Contains("text StoreTitle: 空间公主", screen);
			Assert.Contains("text BuyForCoinsPrice: 1500", screen);
			Assert.Contains("text BuyForSoulsPrice: 60", screen);
			Assert.False(Shows(screen, "button Play"));
			Focus(HeroType.KungFuNinja);
			screen = Screen();
			// KungFuNinja unlocks only by videos, so no coin price shows.
			Assert.Contains("text BuyForVideoProgress: 0/3", screen);
			Assert.DoesNotContain("button BuyForCoins", screen);
			Focus(HeroType.Joker);
			Assert.Contains("text WinInRouletteText: 轮盘中赢得", Screen());
			Focus(HeroType.Witcher);
			screen = Screen();
			// Witcher is sold for souls only.
			Assert.Contains("button BuyForSouls", screen);
			Assert.DoesNotContain("button BuyForCoins", screen);
		}

		[Fact]
		public void AHeroBoughtWithCoinsIsSelectedAndStaysUnlockedAfterARestart()
		{
			StartInMenu();
			Run("click PlayBot", "wait 1");
			Focus(HeroType.Robot);
			Run("click BuyForCoins", "wait 1");
			Assert.True(BankIsOpen());
			// Robot costs more than the balance: the bank opens and Robot stays locked.
			Assert.False(Hero(HeroType.Robot).isUnlocked());
			Run("click ShopClose", "wait 1");
			Focus(HeroType.SailorMoon);
			Run("click BuyForCoins", "wait 1");
			Assert.True(Shows(Screen(), "button Play"));
			Restart();
			Run("wait 3");
			// SailorMoon's 300 came out of 500, leaving 200.
			Assert.Equal(200, Saved.Points);
			Assert.True(Hero(HeroType.SailorMoon).isUnlocked());
			Assert.True(Hero(HeroType.SailorMoon).GetData().isSelected);
			// Buying selected SailorMoon and deselected Man, and both survive the restart.
			Assert.False(Hero(HeroType.Man).GetData().isSelected);
			Assert.Equal(HeroType.SailorMoon, Saved.GetCurrentType());
		}

		[Fact]
		public void HeroesUnlockForVideosOneViewAtATime()
		{
			StartInMenu();
			Run("click PlayBot", "wait 1");
			Focus(HeroType.KungFuNinja);
			Run("click BuyForVideo", "wait 1", "click BuyForVideo", "wait 1");
			Assert.Contains("text BuyForVideoProgress: 2/3", Screen());
			// Two of three views leave the hero locked; the third unlocks it and shows Play.
			Assert.False(Hero(HeroType.KungFuNinja).isUnlocked());
			Run("click BuyForVideo", "wait 1");
			Assert.True(Hero(HeroType.KungFuNinja).isUnlocked());
			Assert.True(Shows(Screen(), "button Play"));
		}

		[Fact]
		public void PremiumHeroesAreUnlockedOnlyWhilePremiumLasts()
		{
			StartInMenu();
			Assert.False(Hero(HeroType.DrAcula).isUnlocked());
			// Premium is read when the menu loads, so each change is followed by a reload.
			Saved.Premium = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
			Run("wait 1");
			Assert.True(Hero(HeroType.DrAcula).isUnlocked());
			Saved.Premium = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
			Run("wait 1");
			Assert.False(Hero(HeroType.DrAcula).isUnlocked());
		}

		[Fact]
		public void PlayGoesThroughLoadToABotLevel()
		{
			StartInMenu();
			Run("click PlayTwoBots", "wait 1", "click Play", "wait 1");
			// PlayTwoBots goes through the Load scene, and Back there returns to the menu.
			Assert.Equal("Load", Scene());
			Assert.DoesNotContain("SearchText", Screen());
			Run("click Back", "wait 2"); // Back cancels the load, and the menu comes back
			Assert.Equal("Menu", Scene());
			Run("click PlayTwoBots", "wait 1", "click Play", "wait 5");
			Assert.Equal("Level 1", Scene());
			Assert.True(StaticSettings.IsThisGameThisBot);
			// Playing again reaches Level 1 as a bot game with two bots.
			Assert.Equal(2, StaticSettings.botCount);
		}
	}
}
