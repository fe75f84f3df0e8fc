// Daily reward: TimeDailyManager + DailyRewardComponent in the Menu scene, server time from the PlayFab stand-in.
using System;
using System.IO;
using DailyReward;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;

namespace Tests
{
	/// <summary>A returning player's menu, with saves of the daily gift and the roulette cooldown whose times are older.</summary>
	public abstract class GiftsTest : GameTest
	{
		/// <summary>
		/// Waits three seconds after the start so the menu and its daily gift have finished
		/// starting before the test looks.
		/// </summary>
		protected void MenuStart()
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 3");
		}

		/// <summary>
		/// lastGiftTime is stored as UTC DateTime ticks, hoursAgo back from now; for example
		/// nextGiftID 3 with 25 hours makes that gift claimable, since more than 24 hours have
		/// passed.
		/// </summary>
		protected void GiftSave(int nextGiftID, double hoursAgo)
		{
			Save("DailyGift/LastDailyRewardGiftAsset.json", "{\"nextGiftID\": " + nextGiftID + ", \"lastGiftTime\": " + DateTime.UtcNow.AddHours(-hoursAgo).Ticks + "}");
		}

		protected void RouletteSave(int timeID, double minutesAgo)
		{
			// nextID and currentUsedTimeID both get timeID, and the last spin is minutesAgo back,
			// also in UTC ticks.
			Save("RouletteTimeAsset/LastRoulleteGiftAsset.json", "{\"nextID\": " + timeID + ", \"currentUsedTimeID\": " + timeID + ", \"lastGiftTime\": " + DateTime.UtcNow.AddMinutes(-minutesAgo).Ticks + "}");
		}

		void Save(string file, string json)
		{
			// Saves go under a Save subfolder of the save folder; the file's own folder, such as
			// DailyGift, is created first, as File.WriteAllText does not create folders.
			var path = Path.Combine(SaveFolder, "Save", file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, json);
		}

		/// <summary>The game loses or gets back the focus, through the host's command.</summary>
		protected void Focus(bool focus) { Run(focus ? "focus on" : "focus off"); }

		protected static PlayerGlobalSettings Player { get { return PlayerGlobalSettings.Instance; } }
		/// <summary>
		/// Looked up on each use, so after a restart it gives the component of the newly loaded
		/// menu.
		/// </summary>
		internal static DailyRewardComponent Daily { get { return UnityEngine.Object.FindObjectOfType<DailyRewardComponent>(); } }
	}

	public class DailyTests : GiftsTest
	{
		[Fact]
		public void ClaimingTodaysGiftPaysItMovesToTheNextDayAndCountsDown()
		{
			MenuStart();
			int coins = Player.Points;
			var screen = Run("click DailyBonus", "wait 2", "screen");
			// The shown day is nextGiftID plus one: a fresh save starts at id 0 and shows day 1,
			// and after the claim id 1 shows day 2.
			Assert.Contains("text DailyActiveDay: 1 天", screen);
			screen = Run("click DailyClaim", "wait 2", "screen");
			Assert.Equal(coins + 500, Player.Points);
			Assert.Contains("text DailyActiveDay: 2 天", screen);
			// Just after the claim nearly 24 hours are left, so the timer reads 23:59:5 and a last
			// seconds digit.
			Assert.Contains("text DailyTimer: 23:59:5", screen);
			Assert.DoesNotContain("button DailyClaim", screen);

			// After a restart the claim is still in the save: no claim button, the countdown goes
			// on and nextGiftID stays 1.
			Restart();
			screen = Run("wait 3", "screen");
			Assert.DoesNotContain("button DailyClaim", screen);
			Assert.Contains("text DailyTimer: 23:59:", screen);
			Assert.Equal(1, Daily.data.nextGiftID);
		}

		[Theory]
		[InlineData(23.9, false)]
		[InlineData(24.1, true)]
		public void TheGiftIsReadyOnlyWhenItsHoursHavePassed(double hoursAgo, bool ready)
		{
			// At 23.9 hours the gift is 0.1 hours, 6 minutes, short of a day, so the timer shows
			// 00:0 and no bonus button; at 24.1 hours the button is there and id 3 shows as day 4.
			GiftSave(3, hoursAgo);
			MenuStart();
			var screen = Screen();
			Assert.Equal(ready, screen.Contains("button DailyBonus"));
			Assert.Equal(!ready, screen.Contains("text DailyTimer: 00:0"));
			if (!ready) return;
			screen = Run("click DailyBonus", "wait 2", "screen");
			Assert.Contains("button DailyClaim", screen);
			Assert.Contains("text DailyActiveDay: 4 天", screen);
		}

		/// <summary>
		/// Rows: day 1 pays 1 energy, day 2 pays 10 souls or 20 with DailyDouble, and day 0 doubled
		/// gives 1000 coins, twice the 500 of a plain claim.
		/// </summary>
		[Theory]
		[InlineData(1, "DailyClaim", 0, 0, 1)]
		[InlineData(2, "DailyClaim", 0, 10, 0)]
		[InlineData(2, "DailyDouble", 0, 20, 0)]
		[InlineData(0, "DailyDouble", 1000, 0, 0)]
		public void EachKindOfGiftReachesTheSaveOnceOrTwiceForAVideo(int day, string button, int coins, int souls, int energy)
		{
			GiftSave(day, 25);
			MenuStart();
			int points = Player.Points, soulsBefore = Player.Souls, energyBefore = Player.Energy;
			Run("click DailyBonus", "wait 2", "click " + button, "wait 2");
			// Restarting before the checks makes the amounts come from what was saved.
			Restart();
			Assert.Equal(points + coins, Player.Points);
			Assert.Equal(soulsBefore + souls, Player.Souls);
			Assert.Equal(energyBefore + energy, Player.Energy);
			Run("wait 3");
			// Either button moves nextGiftID on by one.
			Assert.Equal(day + 1, Daily.data.nextGiftID);
		}

		[Fact]
		public void ASkinGiftUnlocksItsHeroAndBecomesEnergyOnceOwned()
		{
			// Id 7, shown as day 8, holds the Thanos skin.
			GiftSave(7, 25);
			MenuStart();
			var screen = Run("click DailyBonus", "wait 2", "screen");
			Assert.Contains("button DailyClaim", screen);
			Assert.DoesNotContain("button DailyDouble", screen);   // a skin is not doubled
			Run("click DailyClaim", "wait 2");
			Assert.True(Hero(HeroType.Thanos).isUnlocked);

			Restart();
			// The same day again, now with Thanos owned, offers x1 energy in place of the skin.
			GiftSave(7, 25);
			int energy = Player.Energy;
			Assert.Contains("text Day8SelectedAmount: x1", Run("wait 3", "click DailyBonus", "wait 2", "screen"));
			Run("click DailyClaim", "wait 2");
			Assert.Equal(energy + 1, Player.Energy);
		}

		[Fact]
		public void TheLastDayIsFollowedByTheFirstAndAVideoGivesTheNextDayAtOnce()
		{
			// Id 14 is the last day; claiming it wraps nextGiftID back to 0.
			GiftSave(14, 25);
			MenuStart();
			var screen = Run("click DailyBonus", "wait 2", "screen");
			Assert.DoesNotContain("text Day1Label", screen);   // the days already taken are greyed, without their labels
			Assert.DoesNotContain("text Day13Label", screen);
			Run("click DailyClaim", "wait 2");
			Assert.Equal(0, Daily.data.nextGiftID);
			int coins = Player.Points;
			// DailyNext pays day 0's 500 coins at once and moves on to id 1 without waiting a day.
			Run("click DailyNext", "wait 2");
			Assert.Equal(coins + 500, Player.Points);
			Assert.Equal(1, Daily.data.nextGiftID);
		}

		[Fact]
		public void BackOnlineWithoutASessionTheGiftWaitsForTheLogInAndFinishesItsStart()
		{
			// The gift saved an hour ago is not ready, and the game starts offline, so there is no
			// server session when the menu starts.
			GiftSave(1, 1);
			RouletteSave(2, 10);
			Run("network off");
			MenuStart();
			// The spin asks the server's time, which logs in; the gift's start then asks the server too and ends.
			Run("network on", "wait 1", "click RouletteButton", "wait 12", "click RouletteClaim", "wait 3");
			// isStartProcessRunning back to false means the gift's start, which waited for the
			// log-in, has ended.
			Assert.False(Daily.isStartProcessRunning);
		}

		static CharacterObject Hero(HeroType hero)
		{
			// A fresh CharacterObject carrying only the hero type goes to
			// LoadManager.LoadCharacterData, whose result tells whether that hero is unlocked.
			var data = ScriptableObject.CreateInstance<CharacterObject>();
			data.characterType = hero;
			return LoadManager.LoadCharacterData(data);
		}
	}
}
