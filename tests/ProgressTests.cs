// Upgrades, achievements and daily quests.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ragdoll.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test writes its save through Menu, drives the UI with Run commands, and then checks
	/// both the screen text and the data singletons behind it. Dispose then fails the test if
	/// anything logged an error.
	/// </summary>
	public class ProgressTests : GameTest
	{
		/// <summary>
		/// These properties read the singletons on every access, so a value read after a Run
		/// already includes what that run bought or claimed.
		/// </summary>
		static int Coins { get { return PlayerGlobalSettings.Instance.Points; } }
		static int Souls { get { return PlayerGlobalSettings.Instance.Souls; } }
		static AchievementListData Data { get { return GlobalController.instance.achievements; } }

		/// <summary>A returning player with these coins and souls (and today's quests) in the menu, logged in.</summary>
		void Menu(int points = 1000, int souls = 100, params int[] quests)
		{
			// The save has to exist before Start, because that is when the game loads it. Points
			// and souls are spliced into the JSON as plain numbers.
			File.WriteAllText(Path.Combine(SaveFolder, "settings.json"), "{\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true, \"points\": " + points + ", \"souls\": " + souls + "}");
			// Quest indices are optional. With none given, no quest file is written here. When it
			// is written, the day is today, which CheckQuests keeps as it is, and each status
			// entry carries only its questIndex.
			if (quests.Length > 0)
				File.WriteAllText(Path.Combine(SaveFolder, "dailyQuests.json"), JsonConvert.SerializeObject(new { day = DateTime.Now.Date, todaysQuests = quests, statusList = quests.Select(q => new { questIndex = q }) }));
			// Clearing the count here means Dispose sees only errors logged from this start
			// onwards.
			Debug.errorCount = 0;
			Start();
			Run("wait 3");
		}

		/// <summary>Nothing that the test ran logged an error or an exception.</summary>
		public override void Dispose()
		{
			// The count is taken before base.Dispose so teardown's own logging is left out. It is
			// asserted only afterwards so a failure still lets teardown run.
			int errors = Debug.errorCount;
			base.Dispose();
			Assert.Equal(0, errors);
		}

		[Fact]
		public void BuyingAnUpgradeLevelTakesItsPriceAndRaisesTheValuesFightsRead()
		{
			Menu();
			Run("click Upgrades", "wait 1", "click Weapon1", "wait 1");
			var screen = Screen();
			Assert.Contains("text UpgradeName: 酸液枪", screen);
			Assert.Contains("text UpgradeLevel: 0/2", screen);
			Assert.Contains("text UpgradeCoinsPrice: 100", screen);
			// 1000 - 100 = 900 coins. One coin purchase moves the level from 0/2 to 1/2, and the
			// acid gun's Damage reads 2 at once.
			Run("click UpgradeBuyCoins", "wait 1");
			screen = Screen();
			Assert.Contains("text Coins: 900", screen);
			Assert.Contains("text UpgradeLevel: 1/2", screen);
			Assert.Equal(2, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun).Damage);
			// The souls purchase costs 5 (100 to 95) and opens the next tier. The level starts
			// again at 0/2, the coin price goes from 100 to 200, and tier1 shows the TierOpened
			// sprite.
			Run("click UpgradeBuySouls", "wait 1");
			screen = Screen();
			Assert.Contains("text Souls: 95", screen);
			Assert.Contains("text UpgradeLevel: 0/2", screen);
			Assert.Contains("text UpgradeCoinsPrice: 200", screen);
			Assert.Equal("TierOpened", UnityEngine.Object.FindObjectOfType<UpgradesMenu>().tier1.sprite.name);
			Run("click UpgradesBack", "wait 1");
			Assert.DoesNotContain("UpgradeName", Screen());
			// Restart reloads from the save, so the tier and distance below must have been
			// persisted.
			Restart();
			var acid = UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun);
			Assert.Equal(1, acid.currentTier);
			Assert.Equal(1, acid.Distance);
		}

		[Fact]
		public void PricesRiseWithTheTierAndAFinishedUpgradeSellsNoMore()
		{
			Menu(10000);
			Run("click Upgrades", "wait 1", "click Shield1", "wait 1");
			var menu = UnityEngine.Object.FindObjectOfType<UpgradesMenu>();
			// Each price is read before its click. The expected list is 80 per level times the
			// tier number, two levels per tier: 80+80+160+160+240+240 = 960.
			var prices = new int[6];
			for (int i = 0; i < 6; i++)
			{
				prices[i] = int.Parse(menu.coinsText.text);
				Run("click UpgradeBuyCoins", "wait 1");
			}
			Assert.Equal(new[] { 80, 80, 160, 160, 240, 240 }, prices);
			Assert.Equal(10000 - 960, Coins);
			var shield = UpgradesData.Instance.GetUpgradeData(ShieldType.An);
			Assert.Equal(3, shield.currentTier);
			Assert.Equal(20, shield.Resistance);
			Assert.Equal(40, shield.Hp);
			Assert.Contains("text UpgradeFinishedName: 基础护盾", Screen());
			// Run returns its output. Once the upgrade is finished, the buy click finds no active
			// button and the coins stay put.
			Assert.Contains("no active button", Run("click UpgradeBuyCoins"));
			Assert.Equal(10000 - 960, Coins);
		}

		[Fact]
		public void TooFewCoinsOrSoulsBuyNothing()
		{
			// 50 coins is below the 100 price and 2 souls below the 5, so neither click changes
			// anything.
			Menu(50, 2);
			Run("click Upgrades", "wait 1", "click Weapon1", "wait 1", "click UpgradeBuyCoins", "wait 1", "click UpgradeBuySouls", "wait 1");
			Assert.Equal(50, Coins);
			Assert.Equal(2, Souls);
			Assert.Equal(0, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun).level);
			Assert.Equal(0, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun).Damage);
			Assert.Contains("text UpgradeLevel: 0/2", Screen());
		}

		[Fact]
		public void TheBotFightsWithTheTemplateOfItsLevel()
		{
			Menu();
			PlayerGlobalSettings.Instance.botLevel = 1;
			// SetBotUpgrades fills the set that GetUpgradeData reads with false as its second
			// argument. The player's own set, read without it, stays at 0.
			UpgradesData.Instance.SetBotUpgrades();
			Assert.Equal(2, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun, false).Damage);
			Assert.Equal(10, UpgradesData.Instance.GetUpgradeData(BonusType.急救包, false).HitPointAid);
			Assert.Equal(0, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun).Damage);
			PlayerGlobalSettings.Instance.botLevel = 0;
			UpgradesData.Instance.SetBotUpgrades();
			Assert.Equal(0, UpgradesData.Instance.GetUpgradeData(WeaponType.AcidGun, false).Damage);
		}

		[Fact]
		public void AStatisticPastATierShowsThePopupOnceAndPaysTheTierOnceAndAgainForAVideo()
		{
			Menu(0, 0);
			// 5 kills reach tier 1 of achievement 7 (5/5). The first ShowNewAchievements shows the
			// popup, and a second call after it closes shows nothing.
			PlayFabStats.instance.IncrementLocalStat(StatName.kill, 5);
			PlayFabStats.instance.ShowNewAchievements();
			Assert.Contains("text BronzeName: 杀手", Run("wait 0.5", "screen"));
			Run("wait 3");
			PlayFabStats.instance.ShowNewAchievements();
			Assert.DoesNotContain("BronzeName", Run("wait 0.5", "screen"));
			Run("click Achievements", "wait 1");
			Assert.Contains("text Ach7T1Pts: 5/5", Screen());
			Run("click Ach7T1Claim", "wait 1");
			Assert.Equal(50, Coins);
			// The claim pays 50 and the video pays 50 more, giving 100. Afterwards Claim is not
			// interactable and More is gone.
			Run("click Ach7T1More", "wait 1");
			Assert.Equal(100, Coins);
			Assert.Contains("button Ach7T1Claim (not interactable)", Screen());
			Assert.DoesNotContain("Ach7T1More", Screen());
		}

		[Fact]
		public void PointsStopAtAnUnclaimedTierAndTheNextTierPaysCoinsAndSouls()
		{
			Menu(0, 0);
			var kill = Data.achievements.Find(a => a.index == 7);
			// killer's tier-1 cap of 50 lets it count 30, and then 40 via UpdateLocalStat, while
			// achievement 7 stays at its unclaimed tier-1 cap of 5.
			var killer = new AchievementInfo { index = 27, statisticName = StatName.kill, t1Pts = 50, t2Pts = 100, t3Pts = 200 };
			Data.achievements.Add(killer);   // a second achievement of the same statistic, with its own caps
			PlayFabStats.instance.IncrementLocalStat(StatName.kill, 30);
			Assert.Equal(5, kill.currentPoints);
			Assert.Equal(30, killer.currentPoints);
			PlayFabStats.instance.UpdateLocalStat(StatName.kill, 40, false);
			Assert.Equal(5, kill.currentPoints);
			Assert.Equal(40, killer.currentPoints);
			Run("click Achievements", "wait 1", "click Ach7T1Claim", "wait 1");
			// After tier 1 is claimed, 5 + 30 would give 35, but the points stop at 25 until tier
			// 2 is claimed.
			PlayFabStats.instance.IncrementLocalStat(StatName.kill, 30);
			Assert.Equal(25, kill.currentPoints);
			Run("click AchievementsBack", "wait 1", "click Achievements", "wait 1", "click Ach7T2Claim", "wait 1");
			// Tier 1 paid 50, so tier 2 paid 100 coins and 5 souls.
			Assert.Equal(150, Coins);
			Assert.Equal(5, Souls);
			Assert.True(kill.t2claimed);
		}

		[Fact]
		public void OfflineTheAchievementsAndQuestsComeFromTheBundledLists()
		{
			// Reachability is set before Menu so the start and log-in run offline.
			Application.internetReachability = NetworkReachability.NotReachable;
			Menu();
			Assert.Equal(17, Data.achievements.Count);
			Assert.Equal(24, GlobalController.instance.dailyQuest.questList.Count);
			Assert.Equal(3, DailyQuestData.Instance.todaysQuests.Count);
			Run("click Achievements", "wait 1");
			Assert.Contains("text Ach7Name: 杀手", Screen());
		}

		[Fact]
		public void WhenTheTitleDataHasNoAchievementListTheBundledOneIsLoaded()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
			string titleData = File.ReadAllText(file);
			// This edits the TitleData.json copied next to the test binaries. The finally block
			// puts the original text back even when an assertion fails, so other tests read it
			// unchanged.
			try
			{
				var data = Newtonsoft.Json.Linq.JObject.Parse(titleData);
				data.Remove("AchievementList");
				File.WriteAllText(file, data.ToString());
				Menu();
				Assert.Equal(17, Data.achievements.Count);
			}
			finally { File.WriteAllText(file, titleData); }
		}

		[Fact]
		public void TodaysQuestCountsPlayPaysOnceDoublesForAVideoAndIsReplacedForAVideo()
		{
			// Points 0, souls 0, and quests 0, 3 and 13. Three wins give Quest1 its 3 points.
			Menu(0, 0, 0, 3, 13);
			for (int i = 0; i < 3; i++)
				DailyQuestData.Instance.AddStatistic(DailyStatName.wins, 1);
			Run("click Quests", "wait 1");
			var screen = Screen();
			Assert.Contains("text Quest1Desc: 赢得3场比赛", screen);
			Assert.Contains("text Quest1Pts: 3", screen);
			// The claim pays 100 and the video doubles it to 200. Each button disappears once
			// used.
			Run("click Quest1Claim", "wait 1");
			Assert.Equal(100, Coins);
			Assert.DoesNotContain("button Quest1Claim", Screen());
			Run("click Quest1Double", "wait 1");
			Assert.Equal(200, Coins);
			Assert.DoesNotContain("button Quest1Double", Screen());
			// Next replaces quest 3 with another, and the button then stays not interactable.
			Run("click Quest2Next", "wait 1");
			Assert.DoesNotContain(3, DailyQuestData.Instance.todaysQuests);
			Assert.Contains("button Quest2Next (not interactable)", Screen());
		}

		[Fact]
		public void QuestsChangeWithTheDayAndCountEachLevelOnce()
		{
			Menu(0, 0, 0, 3, 13);
			var quests = DailyQuestData.Instance;
			// The same level played twice counts once, so quest 3 holds 1 point.
			quests.AddStatistic(DailyStatName.levelPlayed, "4");
			quests.AddStatistic(DailyStatName.levelPlayed, "4");
			Assert.Equal(1, GlobalController.instance.dailyQuest.questList.Find(q => q.index == 3).GetCurrentPoints());
			GlobalController.instance.dailyQuest.CheckQuests();
			Assert.Equal(new[] { 0, 3, 13 }, quests.todaysQuests);
			// Moving the day back to yesterday makes CheckQuests draw a new day: the day is reset
			// to today, three distinct quests are picked, changed1 is cleared and every status is
			// zeroed.
			quests.day = DateTime.Now.Date.AddDays(-1);
			quests.changed1 = true;
			GlobalController.instance.dailyQuest.CheckQuests();
			Assert.Equal(DateTime.Now.Date, quests.day);
			Assert.Equal(3, quests.todaysQuests.Distinct().Count());
			Assert.False(quests.changed1);
			Assert.All(quests.statusList, s => Assert.Equal(0, s.points));
		}
	}
}
