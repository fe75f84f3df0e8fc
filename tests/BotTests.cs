// The bot AI: a bot in a fight level registers the guns that land, walks its path over the level's grid to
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
			Start();
			Run("wait 2");
			if (gamesPlayed > 0)
			{
				// The bots' settings as their prefab holds them, saved after that many games.
				var saved = new BotAssetManager { asset = Resources.Load<GameObject>("Bots/ManBot").GetComponent<MainCommander>().assetManager.asset };
				saved.InitializeAsset();
				saved.asset.gameWithBotPlayed = gamesPlayed - 1;
				saved.SaveGame();
			}
			StaticSettings.IsThisGameThisBot = true;
			StaticSettings.botCount = 1;
			errors = Debug.errorCount;
			SceneManager.LoadScene("Level 1");
			Run("wait 0.1");
			return Object.FindObjectOfType<Bot>();
		}

		static T Find<T>(string name) where T : Component { return Object.FindObjectsOfType<T>().First(c => c.name == name); }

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

		[Theory]
		[InlineData("MachineGun", "AcidGun", "MachineGunBullet")]
		[InlineData("AcidGun", "MachineGun", "AcidBullet")] // held for one fixed step, as the bot fires all but the machine gun and the laser
		public void BotFetchesTheGunAcrossTheLevelThenShootsThePlayer(string name, string other, string bullet)
		{
			var bot = StartBotLevel();
			Find<GunController>(other).gameObject.SetActive(false); // one gun, on the player's side
			Run("touch " + name + " Ground");
			var gun = Find<GunController>(name);
			var player = Player.LocalPlayerInstance.GetComponent<Ragdoll.Targets.Target>();

			Run("wait 4");
			Assert.Equal(Command.WeaponSearch, bot.commander.commandType);
			Assert.Same(gun, bot.commander.hashedGun);
			Assert.True(bot.IsPathFollow());
			Assert.True(bot.transform.position.x < 6f);

			Assert.True(Reach(bot, name, 5f));
			float found = gun.transform.position.x; // the held gun goes along with the bot
			Assert.True(bot.IsBotHasGun());
			Assert.Same(gun, bot.botGun);

			var bullets = Object.FindObjectsOfType<CollisionEffectsController>().Count(b => b.name.StartsWith(bullet));
			Run("wait 3");
			Assert.Same(player, bot.commander.targetForCombat);
			Assert.True(bot.transform.position.x < found + 1f);
			Assert.True(Object.FindObjectsOfType<CollisionEffectsController>().Count(b => b.name.StartsWith(bullet)) > bullets);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void ABotWithOneOfTheCustomSetupsFetchesTheGunTooAndThenGoesForThePlayer()
		{
			var bot = StartBotLevel();
			bot.commander.useCustomSetup = true; // the custom setup whose bot does not fire, without the second one
			Find<GunController>("AcidGun").gameObject.SetActive(false);
			Run("touch MachineGun Ground", "wait 4");
			Assert.Equal(Command.WeaponSearch, bot.commander.commandType);
			Assert.Same(Find<GunController>("MachineGun"), bot.commander.hashedGun);
			Assert.True(bot.IsPathFollow());
			Assert.True(Reach(bot, "MachineGun", 5f));
			Run("wait 0.1");
			Assert.Equal(Command.TargetSearch, bot.commander.commandType);
			Assert.Equal(errors, Debug.errorCount);
		}

		/// <summary>A 5 x 3 grid of unit nodes around the origin, blocked by Ground colliders.</summary>
		static PathGrid SmallGrid()
		{
			var go = new GameObject("Grid");
			go.SetActive(false);
			var grid = go.AddComponent<PathGrid>();
			grid.gridWorldSize = new Vector2(5f, 3f);
			grid.nodeRadius = 0.5f;
			grid.unwalkableMask = LayerMask.GetMask("Ground");
			go.SetActive(true);
			return grid;
		}

		static GameObject Block(Vector2 size)
		{
			var go = new GameObject("Block") { layer = LayerMask.NameToLayer("Ground") };
			go.AddComponent<BoxCollider2D>().size = size;
			return go;
		}

		static (Vector3[] path, bool ok) FindPath(Vector3 from, Vector3 to)
		{
			(Vector3[], bool) answer = (null, false);
			PathRequestManager.RequestPath(new PathRequest(from, to, (p, ok) => answer = (p, ok)));
			return answer;
		}

		[Fact]
		public void PathGoesTheShortestWayAroundABlockedNodeAndFailsWhenWalledOff()
		{
			var block = Block(new Vector2(0.5f, 0.5f));
			var grid = SmallGrid();
			var (path, ok) = FindPath(new Vector3(-2f, 0f), new Vector3(2f, 0f));
			Assert.True(ok);
			Assert.Equal(new Vector3(2f, 0f), path.Last());
			Assert.DoesNotContain(Vector3.zero, path);
			float length = 0f;
			var from = new Vector3(-2f, 0f);
			foreach (var p in path) { length += Vector3.Distance(from, p); from = p; }
			Assert.Equal(2f + 2f * Mathf.Sqrt(2f), length, 3); // two steps straight, two diagonal round the block

			Object.DestroyImmediate(grid.gameObject);
			Object.DestroyImmediate(block);
			Block(new Vector2(0.5f, 3f));
			SmallGrid();
			Assert.Equal((null, false), FindPath(new Vector3(-2f, 0f), new Vector3(2f, 0f)));
		}

		[Fact]
		public void TheCratesNodesOfTheBotsGridAreFreedWhenItBreaks()
		{
			StartLevel("Level 3");
			var crate = GameObject.Find("Crate").transform.position + Vector3.up * 0.75f; // the fighters' row of the grid
			var (from, to) = (crate - new Vector3(0.5f, 0f), crate + new Vector3(3f, 0f)); // from the crate's left node
			Run("touch Crate LeftNodeTrigger", "touch Crate RightNodeTrigger", Countdown); // the engine's contacts as the level starts
			Assert.False(FindPath(from, to).ok);
			Run("touch DragonGun Man(Clone)", "aim 1 0", "wait 0.6", "aim 0 0");
			for (int i = 0; i < 3; i++) Run("hit DragonBullet(Clone) Crate", "wait 0.3");
			Assert.Null(GameObject.Find("Crate"));
			Assert.Single(FindPath(from, to).path); // straight through where it stood
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void UnarmedBotFetchesTheCloserGunThenABetterOneIsOnOffer()
		{
			var bot = StartBotLevel();
			var machineGun = Find<GunController>("MachineGun");
			var acidGun = Find<GunController>("AcidGun");
			machineGun.transform.position = new Vector3(3f, 1.5f, 0f); // closer to the bot (x 6) than the acid gun (x 0)
			Run("touch AcidGun Ground", "touch MachineGun Ground", "wait 4");
			Assert.True(acidGun.asset.bullet.effectsList.damage > machineGun.asset.bullet.effectsList.damage);
			Assert.Same(machineGun, bot.commander.hashedGun);

			Assert.True(Reach(bot, "MachineGun", 5f));
			Assert.Same(machineGun, bot.botGun);
			var db = bot.targeting.db;
			Assert.True(db.IsBetterGunExistInDB(machineGun));
			Assert.Same(acidGun, db.GetBetterGun(machineGun));
			Assert.False(db.IsBetterGunExistInDB(acidGun));
		}

		[Fact]
		public void EasySettingsGiveWayToNormalOnesFromTheTwentiethGameWithBots()
		{
			var bot = StartBotLevel(gamesPlayed: 18);
			var asset = bot.commander.assetManager.asset;
			Assert.Equal(19, asset.gameWithBotPlayed);
			Assert.False(bot.commander.MoreThenTenGames());
			Assert.Equal(0.3f, asset.targetShootingOffset);
			Assert.False(asset.canAttackMelee || asset.checkForBetterGun || asset.checkForShields);

			SceneManager.LoadScene("Level 1");
			Run("wait 0.1");
			asset = Object.FindObjectOfType<Bot>().commander.assetManager.asset;
			Assert.Equal(20, asset.gameWithBotPlayed);
			Assert.Equal(0f, asset.targetShootingOffset);
			Assert.Equal(0f, asset.aimRateInSeconds);
			Assert.True(asset.canAttackMelee && asset.checkForBetterGun && asset.checkForShields && asset.checkForBoost && asset.checkForFirstAidKit);
		}
	}
}
