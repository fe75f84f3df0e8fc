// J31, the bot AI: a bot in a fight level registers the guns that land, walks its path over the level's grid to
// one and takes it, then goes for the player and fires; the path finding around and against walls; the choice
// between the closest and a better gun; the easy settings of the first games giving way to the normal ones.
using System.Linq;
using ArtificialIntelligence;
using ArtificialIntelligence.Commands;
using ArtificialIntelligence.Data;
using ArtificialIntelligence.Path;
using Person;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using PathGrid = ArtificialIntelligence.Path.Grid;

namespace Tests
{
	public class BotTests : FightTest
	{
		/// <summary>A bot level from a returning player's save, with the bots' grid of LevelBots; the guns lying ready land.</summary>
		Bot StartBotLevel(int gamesPlayed = 0)
		{
			FinishedTutorialsSave();
			if (gamesPlayed > 0)
			{
				var saved = new BotAssetManager { asset = Resources.Load<AIEasy>("AIEasy") };
				saved.InitializeAsset();
				saved.asset.gameWithBotPlayed = gamesPlayed - 1;
				saved.SaveGame();
			}
			Start();
			Run("wait 2");
			StaticSettings.IsThisGameThisBot = true;
			StaticSettings.botCount = 1;
			errors = Debug.errorCount;
			SceneManager.sceneLoaded += AddBots;
			SceneManager.LoadScene("Level 1");
			Run("wait 0.1");
			return Object.FindObjectOfType<Bot>();
		}

		static void AddBots(Scene scene, LoadSceneMode mode) { Example.LevelBots.AddToLevel(); }

		public override void Dispose()
		{
			SceneManager.sceneLoaded -= AddBots;
			base.Dispose();
		}

		/// <summary>Frames until the bot's body is within the gun's trigger, then the trigger the engine would send.</summary>
		bool Reach(Bot bot, string gun, float seconds)
		{
			var col = Find<CircleCollider2D>(gun);
			for (float t = 0; t < seconds; t += 0.1f)
			{
				if (Physics2D.OverlapCircleAll(col.transform.position, col.radius, 1 << bot.gameObject.layer).Any(c => c.transform == bot.transform))
				{
					Run("touch " + gun + " " + bot.name);
					return true;
				}
				Run("wait 0.1");
			}
			return false;
		}

		[Fact]
		public void BotFetchesTheGunAcrossTheLevelThenShootsThePlayer()
		{
			var bot = StartBotLevel();
			Find<GunController>("AcidGun").gameObject.SetActive(false); // one gun, on the player's side
			Run("touch MachineGun Ground");
			var gun = Find<GunController>("MachineGun");
			var player = Player.LocalPlayerInstance.GetComponent<Ragdoll.Targets.Target>();

			Run("wait 4");
			Assert.Equal(Command.WeaponSearch, bot.commander.commandType);
			Assert.Same(gun, bot.commander.hashedGun);
			Assert.True(bot.IsPathFollow());
			Assert.True(bot.transform.position.x < 6f);

			Assert.True(Reach(bot, "MachineGun", 5f));
			Assert.True(bot.IsBotHasGun());
			Assert.Same(gun, bot.botGun);

			var bullets = Object.FindObjectsOfType<CollisionEffectsController>().Count(b => b.name.StartsWith("MachineGunBullet"));
			Run("wait 3");
			Assert.Same(player, bot.commander.targetForCombat);
			Assert.True(bot.transform.position.x < bot.botGun.transform.position.x + 1f);
			Assert.True(Object.FindObjectsOfType<CollisionEffectsController>().Count(b => b.name.StartsWith("MachineGunBullet")) > bullets);
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
