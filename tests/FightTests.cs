// J23 fight set-up, J24 controls, J25 guns, J26 melee, J27 damage and death; the rules of damage with
// shields and specials, one more chance, death once and pooling.
using System.Linq;
using ArtificialIntelligence;
using Managers;
using Ragdoll.Settings;
using Ragdoll.Targets;
using Ragdoll.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FightTests : FightTest
	{
		[Fact]
		public void ALevelSpawnsThePlayerTheBotsAndTheHudAndTheFightStartsAfterTheCountdown()
		{
			StartLevel("Level 2", bots: 3);
			Assert.Equal("Man(Clone)", Me.name);
			var bots = Object.FindObjectsOfType<Bot>();
			Assert.Equal(new[] { 30, 28, 29 }, bots.Select(b => b.gameObject.layer).OrderByDescending(l => l == 30).ThenBy(l => l));
			var screen = Screen();
			Assert.Contains("text Counter: 3", screen);
			Assert.Contains("text Right3HP: 100", screen);
			Assert.False(StaticSettings.IsGameStarted);
			Run(Countdown);
			Assert.True(StaticSettings.IsGameStarted);
			Assert.DoesNotContain("Counter", Screen());
			Run("wait 2.25");
			Assert.Contains("text Timer: 57", Screen());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void JoysticksMoveJumpAndAimAndThePauseMenuSwitchesTheLayout()
		{
			StartLevel();
			Run(Countdown, "move 1 0", "wait 0.3");
			var chest = Me.ChestRB();
			Assert.True(chest.velocity.x > 0f && !Me.flip);
			Run("move -1 0", "wait 0.3");
			Assert.True(chest.velocity.x < 0f && Me.flip);
			Run("move 0 0", "key Space 0.1", "wait 0.1", "aim 0 1", "wait 0.1");
			Assert.True(chest.velocity.y > 11f);
			Assert.Equal(Vector2.up, Me.gunPos.joystick);

			Run("aim 0 0", "click Pause", "wait 0.1");
			Assert.Equal(0f, Time.timeScale);
			Run("click MoveAndShoot", "click CloseSettings", "move 1 0", "wait 0.1");
			Assert.Equal((int)InputType.moveAndShoot, PlayerGlobalSettings.Instance.ControlsType);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(Vector2.right, Me.gunPos.joystick);
			Assert.Null(GameObject.Find("RightJoystick"));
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
			Run("hit MachineGunBullet(Clone) ManBot(Clone)", "wait 1");
			Assert.Equal(100f - 5f - upgrade, Enemy.health);
			var hdm = Object.FindObjectOfType<HealthDamageManager>();
			Assert.Equal(5f + upgrade, hdm.damageAmount[Me.current].damageDealt);
			Assert.Contains("text Right1HP: " + Mathf.RoundToInt(95f - upgrade), Screen());
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void WithoutAGunTheAimPunchesAndAKnuckleHurtsAndPushesOnceACooldown()
		{
			StartLevel();
			Run(Countdown, "aim 1 0", "wait 0.2");
			Assert.True(Me.gunPos.melee);
			Run("hit LeftKnuckle ManBot(Clone)", "hit LeftKnuckle ManBot(Clone)");
			Assert.Equal(90f, Enemy.health);
			Assert.True(Enemy.ChestRB().velocity.x > 0f);
			Run("wait 0.6", "hit LeftKnuckle ManBot(Clone)");
			Assert.Equal(80f, Enemy.health);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void AFighterAt0DiesOnceAndTheRoundIsWon()
		{
			StartLevel();
			var bot = Enemy;
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			for (int i = 0; i < 25; i++) Run("hit MachineGunBullet(Clone) ManBot(Clone)", "wait 0.05");
			Assert.True(bot.health < 0f);
			Assert.False(bot.Alive());
			Assert.Contains("text Right1HP: 0", Screen());
			Run("wait 0.2");
			Assert.Contains(bot.GetComponentsInChildren<HingeJoint2D>(), j => !j.enabled);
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
		public void AKillingHitIsHeldForOneMoreChanceOnceAFight()
		{
			StartLevel();
			Me.health = 5f;
			Run(Countdown);
			EnemyShoots();
			Run("hit MachineGunBullet(Clone) Man(Clone)", "wait 0.1");
			Assert.Equal(5f, Me.health);
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("button MoreChanceWatch", Screen());
			Run("click MoreChanceWatch", "wait 0.1");
			Assert.Equal(100f, Me.health);
			Assert.Equal(1f, Time.timeScale);
			Me.health = 5f;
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
			Assert.True(pool.IsInPool(bullet));
			Run("hit MachineGunBullet(Clone) ManBot(Clone)");
			Assert.False(bullet.gameObject.activeSelf);
			var all = (System.Collections.Generic.List<CollisionEffectsController>)Example.Build.Get(pool, "bullets");
			Run("aim 1 0", "wait 0.05");
			Assert.True(bullet.gameObject.activeSelf);
			// About 25 shots: the ten pooled bullets are reused, and the pool grows only while all of them fly.
			Run("wait 2.5", "aim 0 0");
			Assert.InRange(all.Count(b => b.name == bullet.name), 11, 20);
			Assert.All(Object.FindObjectsOfType<CollisionEffectsController>().Where(b => b.name == bullet.name), b => Assert.True(pool.IsInPool(b)));
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
