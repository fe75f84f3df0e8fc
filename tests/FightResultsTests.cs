// Results and level choice: best of three, the chest and its coins, next, exit, energy, the round
// timer and sudden death, the taunts.
using System.Linq;
using Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Plays whole matches through the FightTest helpers and checks what each outcome leaves
	/// behind: results and coins, energy, the round counts in matchData, the next scene, sudden
	/// death and the taunt. StartLevel loads a bot level, and WinRound and LoseRound then play one
	/// round each by scripted hits. Between rounds the scene stays the same, and the results appear
	/// only once one side has two rounds. Each test ends by comparing Debug.errorCount with the
	/// errors field that StartLevel captured, so an error logged anywhere in the match fails it.
	/// </summary>
	public class FightResultsTests : FightTest
	{
		[Fact]
		public void TwoWonRoundsEndOnTheResultsWhoseChestPaysCoinsAndExitGoesToTheMenu()
		{
			StartLevel();
			WinRound();
			Assert.Equal("Level 1", Scene());
			var hdm = Object.FindObjectOfType<HealthDamageManager>();
			Assert.Same(hdm.winImage, hdm.leftHealth.win1Icon.sprite);
			WinRound();
			// Coins are read before claiming, so the later checks are relative: the 520 shown on
			// the results is added once to this balance.
			int coins = PlayerGlobalSettings.Instance.Points;
			Assert.Contains("text Points: 520 金币 赢得!", Screen());
			Run("wait 1.5", "click Share", "click Claim", "wait 2");
			Assert.Equal(coins + 520, PlayerGlobalSettings.Instance.Points);
			Assert.Contains("text Coins: " + (coins + 520), Screen());
			// After a claim the Claim button stays on screen but is not interactable, so it can't
			// pay a second time.
			Assert.Contains("button Claim (not interactable)", Screen());
			Run("click Exit", "wait 2");
			Assert.Equal("Menu", Scene());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void AfterOneRoundEachTheThirdDecidesTheMatch()
		{
			StartLevel();
			WinRound();
			LoseRound();
			// Indexes 1 and 2 of matchData hold the rounds won by each side; at one round each the
			// match is undecided, so no Next button shows yet.
			Assert.Equal(1, PlayerGlobalSettings.Instance.matchData[1]);
			Assert.Equal(1, PlayerGlobalSettings.Instance.matchData[2]);
			Assert.DoesNotContain("button Next", Screen());
			WinRound();
			Assert.Contains("button Next", Screen());
			Assert.Equal(5, PlayerGlobalSettings.Instance.Energy);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void ALostMatchCostsEnergyAndTheVideoDoublesTheCoins()
		{
			StartLevel();
			LoseRound();
			LoseRound();
			Assert.Equal(4, PlayerGlobalSettings.Instance.Energy);
			int coins = PlayerGlobalSettings.Instance.Points;
			Run("wait 1.5", "click DoubleClaim", "wait 2");
			// A lost match pays 60 coins, and the video pays twice that, so the balance grows by
			// 120.
			Assert.Equal(coins + 2 * 60, PlayerGlobalSettings.Instance.Points);
			// With energy forced to 0, Next stays on Level 1 and offers the energy video instead
			// of loading a level.
			PlayerGlobalSettings.Instance.Energy = 0;
			Run("click Next", "wait 1");
			Assert.Equal("Level 1", Scene());
			Assert.Contains("button BuyEnergyVideo", Screen());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void NextLoadsALevelTheLevelChoicePicks()
		{
			StartLevel();
			var ai = ScriptableObject.CreateInstance<ArtificialIntelligence.Data.AIEasy>();
			ai.gameWithBotPlayed = 12; // past the easy levels
			// Saved before the match ends, so the level choice made by Next reads the raised
			// count.
			LoadManager.SaveBinary(ai, "AIEasy", Application.persistentDataPath + "/");
			WinRound();
			WinRound();
			Run("wait 1.5", "click Claim", "wait 1", "click Next", "wait 2");
			Assert.Contains(Scene(), new[] { "Level 2", "Level 3" });
			Assert.Empty(PlayerGlobalSettings.Instance.matchData);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void TheRoundTimerRunsOutIntoSuddenDeathWhoseBombsHurt()
		{
			StartLevel();
			// The countdown plus 59 seconds stops just short of the round timer's end; 1.5 seconds
			// more starts the bomb rain.
			Run(Countdown, "wait 59");
			Assert.Equal(0, Active("BombRain(Clone)"));
			Run("wait 1.5");
			Assert.Equal(1, Active("BombRain(Clone)"));
			var bomb = Object.FindObjectsOfType<Rigidbody2D>().First(b => b.name == "FallingBomb(Clone)");
			bomb.velocity = Vector2.zero;
			// The bomb is stopped and moved onto the player's chest so it goes off there; health
			// 75 means it took 25 from 100.
			bomb.position = Me.ChestRB().position;
			Run("wait 3");
			Assert.Equal(75f, Me.health);
			Assert.True(Object.FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().weight > 0f);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void ATauntShowsOverThePlayerForAWhile()
		{
			StartLevel();
			Run(Countdown, "click Emotes", "wait 0.3", "click Emote2", "wait 0.5");
			var taunt = GameObject.Find("EmoteLeft");
			Assert.Equal(Me.transform.position.x, taunt.transform.position.x);
			Run("wait 2");
			Assert.Null(GameObject.Find("EmoteLeft"));
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
