// Pickups, specials, traps and obstacles.
using System.Linq;
using Ragdoll.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FightPickupsTests : FightTest
	{
		[Fact]
		public void PickupsAreTakenOnTouchAndWorkForTheirTimeWithTheirUpgrades()
		{
			StartLevel("Level 2");
			// One upgrade of the jet pack; jetTime and the shield's health then add their upgrade
			// data to a base of 10 seconds and 40.
			UpgradesData.Instance.Upgrade(BonusType.喷气背包, out _);
			Run(Countdown, "touch MirrorShield Man(Clone)", "touch JetBoost Man(Clone)", "hit AntiGravity Man(Clone)", "wait 0.1");
			// Both pickups are gone once taken.
			Assert.Equal(0, Active("MirrorShield") + Active("JetBoost"));
			Assert.Equal(40f + UpgradesData.Instance.GetUpgradeData(ShieldType.反弹).Hp, Me.shieldHealth);
			Assert.Equal(1, Active("MirrorShieldEffect(Clone)"));
			Assert.True(Me.isDjetBoost);
			float jetTime = 10f + UpgradesData.Instance.GetUpgradeData(BonusType.喷气背包).Time;
			Run("wait 9.5");
			Assert.Equal(1, Active("AntiGravity")); // its field holds for its 10 seconds
			Run("wait 0.5");
			// At 0.1 + 9.5 + 0.5 = 10.1 seconds the shield's time is over, its health is 0, and
			// the antigravity field is gone.
			Assert.Equal(0f, Me.shieldHealth);
			Assert.Equal(0, Active("AntiGravity"));
			// Elapsed then is 10.1 + (jetTime - 10.3) = jetTime - 0.2, so the boost still runs;
			// the next 0.5 seconds take it to jetTime + 0.3, past its end.
			Run("wait " + (jetTime - 10.3f));
			Assert.True(Me.isDjetBoost);
			Run("wait 0.5");
			Assert.False(Me.isDjetBoost);
			Assert.Equal(0, Active("MirrorShieldEffect(Clone)"));
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void TheMirrorShieldTurnsABulletBackAsItsHoldersBullet()
		{
			StartLevel("Level 2");
			// The bot holds the mirror shield; the player takes the grenade launcher and fires one
			// grenade to the right.
			Run(Countdown, "touch MirrorShield " + Enemy.name, "touch GrenadeLauncher Man(Clone)", "aim 1 0", "wait 0.1", "aim 0 0");
			var grenade = Find<CollisionEffectsController>("Grenade(Clone)");
			Run("hit Grenade(Clone) MirrorShieldEffect(Clone)");
			// Turned back, the grenade is on the enemy bullet layer and counts the bot as its
			// shooter.
			Assert.Equal(GlobalController.instance.gameSettings.layerMask.enemyBulletLayer, grenade.gameObject.layer);
			Assert.Same(Enemy.GetComponent<Ragdoll.Targets.Target>(), grenade.shootedUnit);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void ASecondSpinesShieldReachesAsFarAsTheFirstAndTheAmoebaDealsItsDamage()
		{
			StartLevel("Level 3");
			var pickup = Find<global::Shield>("SpinesShield").gameObject;
			Run(Countdown, "touch SpinesShield Man(Clone)", "wait 0.1");
			var spines = Find<CapsuleCollider2D>("SpinesShieldEffect(Clone)");
			var size = spines.size;
			Run("wait 10.5");
			Assert.Equal(0, Active("SpinesShieldEffect(Clone)"));
			// Re-enabling the used pickup offers a second shield, whose effect must keep the first
			// one's collider size.
			pickup.SetActive(true); // a second spines shield to take; the pool gives it the same effect
			Run("touch SpinesShield Man(Clone)", "wait 0.1");
			Assert.Same(spines, Find<CapsuleCollider2D>("SpinesShieldEffect(Clone)"));
			Assert.Equal(size, spines.size);

			Run("touch AmoebaBoost Man(Clone)", "wait 0.1");
			var amoeba = Find<Ragdoll.Boosts.SuperAmeba>("SuperAmoeba(Clone)");
			Enemy.transform.position = amoeba.transform.position + Vector3.right; // it reaches the bot
			Run("touch SuperAmoeba(Clone) " + Enemy.name, "wait 0.1");
			Assert.Equal(60f, Enemy.health); // BoostData's amebaDamage, 40
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void FirstAidHealsUpToFullHealthOnce()
		{
			StartLevel();
			// From 90 the kit stops at full health, 100, and the second touch finds the kit
			// already used.
			Me.health = 90f;
			Run(Countdown, "touch FirstAid Man(Clone)", "touch FirstAid Man(Clone)");
			Assert.Equal(100f, Me.health);
			Assert.Equal(0, Active("FirstAid"));
		}

		[Theory]
		[InlineData("Deadpool")]
		[InlineData("Witcher")]
		[InlineData("Rick")]
		[InlineData("PoisonIvy")]
		[InlineData("HarleyQueen")]
		public void TheHeroesSpecialsWork(string hero)
		{
			StartLevel(hero: hero);
			Run(Countdown);
			// Every special starts from 40 health, after the countdown.
			Me.health = 40f;
			switch (hero)
			{
				case "Deadpool": // heals 2 every second
					Run("wait 2");
					Assert.Equal(44f, Me.health);
					break;
				case "Witcher": // a pickup also heals him and puts on his shield
					Run("touch BasicShield " + Me.name, "wait 0.1");
					// 40 to 60 after the shield pickup.
					Assert.Equal(60f, Me.health);
					Assert.True(Me.specials.witcherShield.col.enabled);
					Run("wait 5.1");
					Assert.False(Me.specials.witcherShield.col.enabled);
					break;
				case "Rick": // at 20 health or less he teleports, safe while he does
					EnemyShoots();
					// Four machine gun hits of 5 bring 40 to 20, which sets off the teleport; a
					// fifth hit while he is away leaves 20.
					for (int i = 0; i < 4; i++) Run("hit MachineGunBullet(Clone) " + Me.name, "wait 0.1");
					Assert.Equal(20f, Me.health);
					Assert.True(Me.specials.rickTeleported);
					Run("hit MachineGunBullet(Clone) " + Me.name, "wait 1");
					Assert.Equal(20f, Me.health);
					// rickPositions is private, so it is read by reflection.
					var spots = (System.Collections.Generic.List<Vector2>)typeof(SpecialsCon).GetField("rickPositions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Me.specials);
					Assert.Contains((Vector2)Me.transform.position, spots); // one of the free spots he sampled in the level
					break;
				case "PoisonIvy": // her punch poisons: 5 a second for 5 seconds
					Run("aim 1 0", "wait 0.2", "hit LeftKnuckle Enemy(Clone)", "wait 0.05");
					// The punch takes the bot from 100 to 85; six more seconds of poison take it
					// to 65.
					Assert.Equal(85f, Enemy.health);
					Run("wait 6");
					Assert.Equal(65f, Enemy.health);
					break;
				case "HarleyQueen": // above a head she throws her hammer
					// The bot's commander and body coroutines are stopped and its chest halted so
					// it stays under the player, who is set 1.5 units above its head.
					Enemy.commander.StopAllCoroutines();
					Enemy.StopAllCoroutines();
					Enemy.ChestRB().velocity = Vector2.zero;
					Me.transform.position = Enemy.transform.Find("Head").position + Vector3.up * 1.5f;
					Run("wait 0.1", "hit HarleyHammer " + Enemy.name);
					// 100 less the hammer's 20.
					Assert.Equal(80f, Enemy.health);
					break;
			}
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void TrapsHurtAndPushOnceACooldownAndTheTurretFiresWhenItsButtonIsPressed()
		{
			StartLevel("Level 2");
			// Two saw hits in a row hurt only once, 100 to 85, and push the fighter; after 0.6
			// seconds of cooldown another hit takes 15 more.
			Run(Countdown, "hit Saw Man(Clone)", "hit Saw Man(Clone)");
			Assert.Equal(85f, Me.health);
			Assert.NotEqual(Vector2.zero, Me.ChestRB().velocity);
			Run("wait 0.6", "hit Saw Man(Clone)");
			Assert.Equal(70f, Me.health);

			Assert.Equal(0, Active("TurretBullet(Clone)"));
			Run("touch TurretButton Man(Clone)", "wait 1");
			Assert.NotEqual(0, Active("TurretBullet(Clone)"));
			// A turret bullet takes 10, from 70 to 60.
			Run("hit TurretBullet(Clone) Man(Clone)");
			Assert.Equal(60f, Me.health);

			var tramp = GameObject.Find("Trampoline").transform.position;
			// The fighter is set at rest one unit above the trampoline, so the 20 upward velocity
			// comes from the bounce alone.
			Me.ChestRB().velocity = Vector2.zero;
			Me.transform.position = tramp + Vector3.up;
			Run("hit Trampoline Man(Clone)");
			Assert.Equal(20f, Me.ChestRB().velocity.y);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void AShotBarrelExplodesAndHurtsTheFightersNearIt()
		{
			StartLevel("Level 3");
			var barrel = GameObject.Find("BarrelBody").transform.position;
			// The player takes the dragon gun and fires right for 0.6 seconds, so there are dragon
			// bullets to hit the barrel.
			Run(Countdown, "touch DragonGun Man(Clone)", "aim 1 0", "wait 0.6", "aim 0 0");
			Enemy.transform.position = barrel + Vector3.right * 2f;
			Enemy.ChestRB().constraints = RigidbodyConstraints2D.FreezeAll; // the bot stands beside the barrel
			Run("hit DragonBullet(Clone) BarrelBody", "wait 0.3", "hit DragonBullet(Clone) BarrelBody", "wait 1.5");
			Assert.Equal(0, Active("Barrel"));
			// The bot, frozen 2 units right of the barrel, loses 30 to the blast, while the player
			// keeps 100.
			Assert.Equal(70f, Enemy.health);
			Assert.Equal(100f, Me.health);
			Assert.Equal(errors, Debug.errorCount);
		}

		[Fact]
		public void TheChainsLastLinkIsPushedAShotLinkBreaksAndReleasesItsJointsAndThePlatformTurnsAtItsSpeed()
		{
			StartLevel();
			Assert.Equal(new Vector2(5f, 0f), Find<Rigidbody2D>("ChainLink4").velocity); // its impulse
			var link = Find<Ragdoll.Arena.ChainHealth>("ChainLink2");
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			// At most ten hits, stopping once the link's health reaches 0.
			for (int i = 0; i < 10 && link.health > 0; i++) Run("hit MachineGunBullet(Clone) ChainLink2", "wait 0.1");
			Assert.Equal(0, Active("ChainLink2"));
			// Both of its joints are released, while the link above keeps its hinge.
			Assert.False(link.upperJoint.enabled || link.lowerJoint.enabled);
			Assert.True(Find<HingeJoint2D>("ChainLink1").enabled);

			var board = Find<Rigidbody2D>("TorsionBoard");
			float angle = board.rotation;
			Run("wait 1");
			// Clockwise lowers rotation, so angle minus rotation is the turn; adding 360 before
			// the modulo keeps it positive across a wrap, e.g. from 10 to 340 gives (10 - 340 +
			// 360) % 360 = 30.
			Assert.InRange((angle - board.rotation + 360f) % 360f, 29.5f, 30.5f); // clockwise, its speed a second
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
