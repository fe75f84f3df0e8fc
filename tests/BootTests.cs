// J1 Boot and J2 Saves.
using System.IO;
using Xunit;

namespace Tests
{
	public class BootTests : GameTest
	{
		[Fact]
		public void FirstRunGoesThroughConsentToTheFirstTutorial()
		{
			Start();
			Assert.Contains("button Accept", Screen());
			Run("wait 2");
			Assert.Equal("Boot", Scene());
			Run("click Accept", "wait 2");
			Assert.Equal("Tutorial 1", Scene());
			Assert.True(PlayerGlobalSettings.Instance.Gdpr);
		}

		[Fact]
		public void FinishedTutorialsGoToTheMenuWithoutAskingConsent()
		{
			FinishedTutorialsSave();
			Start();
			Assert.DoesNotContain("button Accept", Screen());
			Run("wait 2");
			Assert.Equal("Menu", Scene());
		}

		[Fact]
		public void SettingsSurviveARestart()
		{
			FinishedTutorialsSave();
			Start();
			PlayerGlobalSettings.Instance.Points = 1234;
			PlayerGlobalSettings.Instance.Souls = 56;
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
			Restart();
			Assert.Equal(1234, PlayerGlobalSettings.Instance.Points);
			Assert.Equal(56, PlayerGlobalSettings.Instance.Souls);
		}

		[Fact]
		public void EncryptedSaveSurvivesARestartAndAMissingFileGivesDefaults()
		{
			FinishedTutorialsSave();
			Start();
			var asset = UnityEngine.ScriptableObject.CreateInstance<Ragdoll.Roulette.RouletteReward>();
			Assert.Equal(0, LoadManager.LoadBinary(asset, "missing", SaveFolder + "/").tries);
			asset.tries = 7;
			LoadManager.SaveBinary(asset, "reward", SaveFolder + "/");
			Assert.NotEqual("", File.ReadAllText(Path.Combine(SaveFolder, "reward")).Trim());
			Assert.DoesNotContain("tries", File.ReadAllText(Path.Combine(SaveFolder, "reward")));
			Restart();
			var loaded = LoadManager.LoadBinary(UnityEngine.ScriptableObject.CreateInstance<Ragdoll.Roulette.RouletteReward>(), "reward", SaveFolder + "/");
			Assert.Equal(7, loaded.tries);
		}
	}
}
