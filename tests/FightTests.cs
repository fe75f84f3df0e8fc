// Fight set-up, controls, guns, melee, damage and death; the rules of damage with
// shields and specials, one more chance, death once and pooling; and the base of the fight tests.
using System.Linq;
using ArtificialIntelligence;
using Managers;
using Person;
using Ragdoll.Settings;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Sets up and plays the fight tests, with FightTest as their shared base. StartLevel writes a
	/// finished-tutorial save, boots the game and saves a bot of the chosen hero. It then
	/// optionally selects the player's hero, sets the static bot-game settings and loads the level.
	/// WinRound, LoseRound and EnemyShoots play rounds through host commands, and Dispose clears
	/// the static flags, which would otherwise carry into the next test. FightTests uses these to
	/// check spawning and the HUD, both control layouts, guns and pooled bullets, melee, death and
	/// damage lessened by shields and specials. It also covers kill credit, balance and one more
	/// chance.
	/// </summary>
	public abstract class FightTest : GameTest
	{
		/// <summary>Errors logged before the level loaded; a test ends with no more than these.</summary>
		protected int errors;

		/// <summary>The countdown before the fight starts ("startSpawn"), and a little more.</summary>
		protected const string Countdown = "wait 3.5";

		/// <summary>Loads the level with that many bots of the given hero, the player playing the given hero.</summary>
		protected void StartLevel(string level = "Level 1", int bots = 1, string hero = null, string bot = "Man")
		{
			// Written before Start, so the game boots as a returning player and skips the
			// tutorials.
			FinishedTutorialsSave();
			Start();
			var opponent = ScriptableObject.CreateInstance<BotOjbect>();
			opponent.currentBot = ScriptableObject.CreateInstance<CharacterObject>();
			opponent.currentBot.characterType = Hero(bot);
			// The opponent is saved as a file under the bot path; its characterType decides which
			// hero the bots use.
			LoadManager.Save(opponent, "Bot", PathManager.GetBotPath());
			Run("wait 2");
			if (hero != null) Select(hero);
			StaticSettings.IsThisGameThisBot = true;
			StaticSettings.botCount = bots;
			// Captured right before the level loads, so errors logged while booting or selecting
			// don't count against the test.
			errors = Debug.errorCount;
			UnityEngine.SceneManagement.SceneManager.LoadScene(level);
			Run("wait 0.1");
		}

		public override void Dispose()
		{
			StaticSettings.IsThisGameThisBot = StaticSettings.IsGameStarted = false;
			base.Dispose();
		}

		/// <summary>
		/// Enum.Parse throws ArgumentException for a name that is not a HeroType member.
		/// </summary>
		static HeroType Hero(string name) { return (HeroType)System.Enum.Parse(typeof(HeroType), name); }

		/// <summary>Unlocks and selects the hero, as the character store does.</summary>
		protected static void Select(string hero)
		{
			var data = ScriptableObject.CreateInstance<CharacterObject>();
			data.characterType = Hero(hero);
			// Starts from a fresh instance with only the type set, then loads that hero's saved
			// data over it, keeping its other saved values.
			data = LoadManager.Load(data, hero, PathManager.GetCharacterPath());
			data.isUnlocked = data.isSelected = true;
			LoadManager.SaveCharacterData(data);
			// Every other hero still saved as selected is cleared and saved again, so exactly one
			// hero stays selected.
			foreach (HeroType other in System.Enum.GetValues(typeof(HeroType)))
			{
				var o = ScriptableObject.CreateInstance<CharacterObject>();
				o.characterType = other;
				o = LoadManager.Load(o, other.ToString(), PathManager.GetCharacterPath());
				if (other != data.characterType && o.isSelected) { o.isSelected = false; LoadManager.SaveCharacterData(o); }
			}
			// Makes the global settings pick up the hero just saved as selected.
			PlayerGlobalSettings.Instance.LoadSelectedCharacter();
		}

		internal static Player Me { get { return Player.LocalPlayerInstance.GetComponent<Player>(); } }
		/// <summary>
		/// FindObjectOfType returns one bot, so with several bots in the level this is any one of
		/// them.
		/// </summary>
		internal static Bot Enemy { get { return Object.FindObjectOfType<Bot>(); } }

		/// <summary>The bot takes the gun and fires it to the left, at the player, its own aim stopped.</summary>
		protected void EnemyShoots(string gun = "MachineGun")
		{
			Run("touch " + gun + " " + Enemy.name);
			// Both the commander's and the bot's coroutines are stopped, or the bot's own aiming
			// would overwrite the joystick set on the next line.
			Enemy.commander.StopAllCoroutines();
			Enemy.StopAllCoroutines();
			Enemy.gunPos.BotJoystick(Vector2.left);
			Run("wait 0.2");
		}

		/// <summary>Takes the machine gun and shoots the bot until it dies.</summary>
		protected void WinRound()
		{
			var bot = Enemy;
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			// Up to 40 hits, 0.1 s apart, stopping once health reaches 0; at 5 damage a hit, 20
			// hits finish a bot at 100.
			for (int i = 0; i < 40 && bot.health > 0; i++) Run("hit MachineGunBullet(Clone) " + bot.name, "wait 0.1");
			// Releasing the aim and waiting 7 seconds lets the death and the round's end play out
			// before the caller's next step.
			Run("aim 0 0", "wait 7");
		}

		/// <summary>The bot shoots the player dead; the offer of one more chance is declined.</summary>
		protected void LoseRound()
		{
			Run(Countdown);
			EnemyShoots();
			for (int i = 0; i < 40 && Me.health > 0; i++)
				Run("hit MachineGunBullet(Clone) Man(Clone)", "wait 0.1", "click MoreChanceDecline");
			Run("wait 7");
		}

		protected static T Find<T>(string name) where T : Component
		{
			// First throws InvalidOperationException when no component has that name.
			return Object.FindObjectsOfType<T>().First(c => c.name == name);
		}

		protected static int Active(string name)
		{
			// FindObjectsOfType without includeInactive returns only active objects, so pooled
			// bullets that are switched off aren't counted.
			return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
		}
	}

	public class FightTests : FightTest
	{
		[Theory]
		[InlineData("Level 2", 3)]
		public void ALevelSpawnsThePlayerTheBotsAndTheHudAndTheFightStartsAfterTheCountdown(string level, int count)
		{
			StartLevel(level, bots: count);
			Assert.Equal("Man(Clone)", Me.name);
			var layers = Object.FindObjectsOfType<Bot>().Select(b => b.gameObject.layer).ToArray();
			// The bots take layers 30, 28 and 29 in that order; both sides are sorted, so the
			// check ignores the order they are found in.
			Assert.Equal(new[] { 30, 28, 29 }.Take(count).OrderBy(l => l), layers.OrderBy(l => l));
			var screen = Screen();
			Assert.Contains("text Counter: 3", screen);
			// The HUD label for the last bot, Right3HP in a three-bot level.
			Assert.Contains("text Right" + count + "HP: 100", screen);
			Assert.False(StaticSettings.IsGameStarted);
			Run(Countdown);
			Assert.True(StaticSettings.IsGameStarted);
			Assert.DoesNotContain("Counter", Screen());
			Run("wait 2.25");
			// The round timer has counted down from the countdown's end; 2.25 seconds later it
			// reads 57.
			Assert.Contains("text Timer: 57", Screen());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void JoysticksMoveJumpAndAimAndThePauseMenuSwitchesTheLayout()
		{
			StartLevel();
			Run(Countdown, "move 1 0", "wait 0.3");
			var chest = Me.ChestRB();
			// flip is false when facing right and true after moving left.
			Assert.True(chest.velocity.x > 0f && !Me.flip);
			Run("move -1 0", "wait 0.3");
			Assert.True(chest.velocity.x < 0f && Me.flip);
			Run("move 0 0", "press JumpButton 0.1", "wait 0.1", "aim 0 1", "wait 0.1");
			Assert.True(chest.velocity.y > 11f);
			Assert.Equal(Vector2.up, Me.gunPos.joystick);

			Run("aim 0 0", "click Pause", "wait 0.1");
			// Pause stops time; choosing MoveAndShoot and closing the settings restores it, and
			// then the move stick also aims.
			Assert.Equal(0f, Time.timeScale);
			Run("click MoveAndShoot", "click CloseSettings", "move 1 0", "wait 0.1");
			Assert.Equal((int)InputType.moveAndShoot, PlayerGlobalSettings.Instance.ControlsType);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(Vector2.right, Me.gunPos.joystick);
			Assert.Null(GameObject.Find("RightJoystick"));
			Run("move 0 0", "click Pause", "wait 0.1", "click JoyAndButtons", "click CloseSettings", "touch MachineGun Man(Clone)", "wait 0.3");
			// In the joysticks-and-buttons layout, holding a gun fires nothing until SideFire is
			// pressed.
			Assert.Equal(0, Active("MachineGunBullet(Clone)"));
			Run("press SideFire 0.5", "wait 0.5");
			Assert.NotEqual(0, Active("MachineGunBullet(Clone)"));
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void APickedUpGunFiresPooledBulletsThatHurtByItsDamageAndUpgradesAndCreditTheShooter()
		{
			StartLevel();
			UpgradesData.Instance.Upgrade(WeaponType.机枪, out _);
			float upgrade = UpgradesData.Instance.GetUpgradeData(WeaponType.机枪).Damage;
			Assert.True(upgrade > 0f);
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.3");
			Assert.True(Me.gunPos.hasGun);
			Assert.NotEqual(0, Active("MachineGunBullet(Clone)"));
			Run("hit MachineGunBullet(Clone) Enemy(Clone)", "wait 1");
			// The bullet does 5 plus the upgrade; with an upgrade of 1, health ends at 94, and the
			// HUD shows the rounded value.
			Assert.Equal(100f - 5f - upgrade, Enemy.health);
			var hdm = Object.FindObjectOfType<HealthDamageManager>();
			// damageDealt, indexed by the player's current slot, credits the shooter with the same
			// amount.
			Assert.Equal(5f + upgrade, hdm.damageAmount[Me.current].damageDealt);
			Assert.Contains("text Right1HP: " + Mathf.RoundToInt(95f - upgrade), Screen());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Theory]
		[InlineData(0, "aim 1 0")]
		[InlineData(2, "move 1 0|touch Man(Clone) Enemy(Clone)")] // move and shoot: walking up to the enemy
		public void WithoutAGunTheAimOrTheReachPunchesAndAKnuckleHurtsAndPushesOnceACooldown(int controls, string punch)
		{
			StartLevel();
			PlayerGlobalSettings.Instance.ControlsType = controls;
			Run(Countdown);
			// The '|' in the InlineData separates several host commands.
			Run(punch.Split('|'));
			Run("wait 0.2");
			Assert.True(Me.gunPos.melee);
			// Two knuckle hits in a row take only 10, because the second falls inside the
			// cooldown; after 0.6 seconds the next hit takes 10 more.
			Run("hit LeftKnuckle Enemy(Clone)", "hit LeftKnuckle Enemy(Clone)");
			Assert.Equal(90f, Enemy.health);
			Assert.True(Enemy.ChestRB().velocity.x > 0f);
			Run("wait 0.6", "hit LeftKnuckle Enemy(Clone)");
			Assert.Equal(80f, Enemy.health);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void AFighterAt0DiesOnceTakesNoGunAndTheRoundIsWon()
		{
			StartLevel();
			var bot = Enemy;
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			// 25 hits of 5 come to 125, which drives health below 0 while the HUD shows 0.
			for (int i = 0; i < 25; i++) Run("hit MachineGunBullet(Clone) Enemy(Clone)", "wait 0.05");
			Assert.True(bot.health < 0f);
			Assert.False(bot.Alive());
			Assert.Contains("text Right1HP: 0", Screen());
			var acid = Find<GunController>("AcidGun");
			Run("touch AcidGun Enemy(Clone)", "wait 0.05"); // the dead body falls on a gun
			// The dead body's touch doesn't take the gun, so its line renderer stays off; the
			// player's touch then takes it.
			Assert.False(acid.GetComponent<LineRenderer>().enabled);
			Run("touch AcidGun Man(Clone)", "wait 0.05");
			Assert.Same(acid.rb, Me.gunPos.gunRB);
			Run("wait 0.2");
			Assert.True(Time.timeScale < 1f); // slow motion
			Assert.Contains(bot.GetComponentsInChildren<HingeJoint2D>(true), j => !j.enabled); // the knuckles are among the joints broken
			// matchData[1] counts this round for the player.
			Assert.Equal(1, PlayerGlobalSettings.Instance.matchData[1]);
			Assert.True(Object.FindObjectOfType<ResultsHandler>().gameOver);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Theory]
		[InlineData("Man", null, new[] { 95f, 90f, 85f, 80f })]
		[InlineData("Man", "BasicShield", new[] { 97.5f, 95f, 92.5f, 90f })]
		[InlineData("WonderWoman", null, new[] { 95f, 90f, 85f, 85f })]
		[InlineData("Aquaman", null, new[] { 35f, 30f, 27.5f, 25f })]
		public void DamageIsLessenedByShieldsAndSpecials(string hero, string pickup, float[] health)
		{
			StartLevel(hero: hero);
			// Aquaman starts at 40, so his lower-health hits show within the four shots.
			if (hero == "Aquaman") Me.health = 40f;
			Run(Countdown);
			if (pickup != null) Run("touch " + pickup + " " + Me.name);
			EnemyShoots();
			foreach (var expected in health)
			{
				Run("hit MachineGunBullet(Clone) " + Me.name, "wait 0.1");
				Assert.Equal(expected, Me.health);
			}
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void AKillByATrapSoonAfterAShotIsCreditedToTheShooterAndCountsForTheTrapQuest()
		{
			StartLevel();
			// A status entry for killWithTrap is added so the trap kill has a quest to count into.
			DailyQuestData.Instance.statusList.Add(new DailyQuestStatus { questIndex = (int)DailyStatName.killWithTrap });
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2", "aim 0 0", "hit MachineGunBullet(Clone) Enemy(Clone)");
			Enemy.health = 5f;
			Run("hit Thorns Enemy(Clone)", "wait 0.1");
			Assert.False(Enemy.Alive());
			// 10 is the bullet's 5 plus the 5 health the thorns took, all credited to the player
			// who shot just before.
			Assert.Equal(10f, Object.FindObjectOfType<HealthDamageManager>().damageAmount[Me.current].damageDealt);
			Assert.Equal(1, DailyQuestData.Instance.statusList.Last().points);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void FightersAwayFromTheMiddleStayUprightUnderAnUpwardForce()
		{
			StartLevel();
			Run(Countdown);
			Enemy.commander.StopAllCoroutines();
			Me.iBalance.additionalUpwardForce = Enemy.iBalance.additionalUpwardForce = 10f; // the Player's own default
			Run("wait 0.5");
			// The second argument is the precision, so angular velocity only has to round to 0 at
			// one decimal.
			Assert.Equal(0f, Me.ChestRB().angularVelocity, 1);
			Assert.Equal(0f, Enemy.ChestRB().angularVelocity, 1);
		}

		[Fact]
		public void AKillingHitIsHeldForOneMoreChanceOnceAFight()
		{
			StartLevel();
			Me.health = 5f;
			Run(Countdown);
			EnemyShoots();
			Run("hit MachineGunBullet(Clone) Man(Clone)", "wait 0.1");
			// The killing hit is held: health stays 5, time stops and the offer of one more chance
			// shows.
			Assert.Equal(5f, Me.health);
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("button MoreChanceWatch", Screen());
			Run("click MoreChanceWatch", "wait 0.1");
			Assert.Equal(100f, Me.health);
			Assert.Equal(1f, Time.timeScale);
			Me.health = 5f;
			// The second killing hit in the same fight kills, since the chance is given only once.
			Run("hit MachineGunBullet(Clone) Man(Clone)", "wait 0.1");
			Assert.False(Me.Alive());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void ShotBulletsComeBackToThePoolAndThePoolGrowsOnlyWhenAllAreFlying()
		{
			StartLevel();
			var pool = ObjectPooler.instance;
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.1", "aim 0 0");
			var bullet = Object.FindObjectsOfType<CollisionEffectsController>().First(b => b.name == "MachineGunBullet(Clone)");
			// A flying bullet still belongs to the pool; after its hit it is switched off, then
			// reused by the next shot.
			Assert.True(pool.IsInPool(bullet));
			Run("hit MachineGunBullet(Clone) Enemy(Clone)");
			Assert.False(bullet.gameObject.activeSelf);
			// Reads the pooler's bullets field by name; the list is read again after more shots,
			// so it shows the pool's growth.
			var all = (System.Collections.Generic.List<CollisionEffectsController>)Example.Build.Get(pool, "bullets");
			Run("aim 1 0", "wait 0.05");
			Assert.True(bullet.gameObject.activeSelf);
			// About 25 shots: the ten pooled bullets are reused, and the pool grows only while all of them fly.
			Run("wait 2.5", "aim 0 0");
			Assert.InRange(all.Count(b => b.name == bullet.name), 11, 20);
			// Every bullet still active afterwards belongs to the pool.
			Assert.All(Object.FindObjectsOfType<CollisionEffectsController>().Where(b => b.name == bullet.name), b => Assert.True(pool.IsInPool(b)));
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
