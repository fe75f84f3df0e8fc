// The traps and obstacles of the levels: saw, thorns and bomb (NonBulletCon/ExplosionCon), the gun turret
// with its floor button, the trampoline, the explosive barrel, the crate (and its nodes of the bots' grid), the
// chain and the turning platform; and the sudden death's bomb rain.
using System.Linq;
using Photon.Pun;
using Ragdoll.Arena;
using Ragdoll.Obstacle;
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		internal static readonly string[] PooledTraps = { "FallingBomb", "BarrelExplosion", "BombRain" };
		internal static readonly string[] TrapBullets = { "TurretBullet", "TurretLaser" };

		static void Traps()
		{
			Effect("BarrelExplosion");
			Resources.AddPrefab("Saw", go =>
			{
				Trap(go, "SawImpact", 15f, TrapsType.Saw, 0.5f).nonBulletImpactForce = 10f;
				go.AddComponent<CircleCollider2D>().radius = 1f;
				go.AddComponent<Rotator>().rotSpeed = 360f;
			});
			Resources.AddPrefab("Thorns", go =>
			{
				Trap(go, "ThornsImpact", 5f, TrapsType.Thorns, 0.3f).nonBulletImpactForce = 5f;
				go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
			});
			Resources.AddPrefab("FallingBomb", go =>
			{
				go.layer = LayerMask.NameToLayer("Trap");
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<Rigidbody2D>();
				go.AddComponent<CircleCollider2D>().radius = 0.4f;
				go.AddComponent<ExplosionCon>().effectsList = Impact("BombImpact", 25f, DamagebleType.Traps, WeaponType.GrenadeLauncher, TrapsType.Bomb);
				go.GetComponent<ExplosionCon>().explodeAllBodies = true;
				Explosive(go, 3f);
			});
			Resources.AddPrefab("BombRain", go =>
			{
				go.transform.position = new Vector3(0f, 18f, 0f);
				go.AddComponent<PhotonView>();
				var rain = go.AddComponent<EndBombsSpawner>();
				rain.bombPrefab = Get("FallingBomb");
				rain.spawnSize = new Vector2(30f, 2f);
				rain.spawnDelay = 1f;
				rain.maxXForce = 2f;
			});
			Resources.AddPrefab("TurretBullet", go =>
			{
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<Rigidbody2D>().gravityScale = 0f;
				go.AddComponent<CircleCollider2D>().radius = 0.15f;
				go.AddComponent<CollisionEffectsController>().effectsList = Impact("TurretImpact", 10f, DamagebleType.Turret, WeaponType.机枪);
				var destroy = go.AddComponent<BulletDestroy>();
				destroy.type = BulletDestroy.disableType.lifeTimeAndCollision;
				destroy.lifeTime = 5f;
			});
			Resources.AddPrefab("GunTurret", go =>
			{
				go.layer = LayerMask.NameToLayer("Obstacle");
				go.tag = "obstacle";
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<BoxCollider2D>();
				go.AddComponent<PhotonView>();
				var turret = go.AddComponent<Turret>();
				turret.type = TurretType.curved;
				turret.shootPoint = Child("ShootPoint", go, new Vector2(0f, 1f)).transform;
				turret.shellPosition = turret.shootPoint;
				turret.curve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 1f), new Keyframe(2f, -1f));
				turret.maxAngle = 45f;
				turret.curveSpeed = 0.5f;
				turret.fireRate = 0.5f;
				turret.bulletSpeed = 20f;
				turret.bulletPrefab = Get<CollisionEffectsController>("TurretBullet");
				turret.shellPrefab = Get("Shell");
				var button = Child("TurretButton", go, new Vector2(0f, -3f), typeof(SpriteRenderer), typeof(BoxCollider2D)).AddComponent<OnOffButton>();
				button.GetComponent<BoxCollider2D>().isTrigger = true;
				button.onSprite = Build.Blank<Sprite>();
				button.offSprite = Build.Blank<Sprite>();
				turret.buttons = new[] { button };
				turret.moveWhilePressed = false;
			});
			Resources.AddPrefab("Axe", go =>
			{
				go.AddComponent<PhotonView>();
				var axe = go.AddComponent<AxeRotator>();
				axe.toRotate = Child("Blade", go, new Vector2(0f, 4f)).transform;
				Trap(axe.toRotate.gameObject, "AxeImpact", 20f, TrapsType.Saw, 0.5f).nonBulletImpactForce = 15f;
				axe.toRotate.gameObject.AddComponent<CircleCollider2D>().radius = 1f;
				// Swings left and right, a swing a curve unit, for as long as a fight lasts.
				axe.curve = new AnimationCurve(Enumerable.Range(0, 200).Select(i => new Keyframe(i * 0.5f, i % 2 == 0 ? 1f : -1f)).ToArray());
				axe.timeMod = 0.5f;
				axe.angleMod = 80f;
				axe.deltaY = 2f;
			});
			Resources.AddPrefab("TurretLaser", go =>
			{
				go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
				go.AddComponent<CollisionEffectsController>().effectsList = Impact("TurretLaserImpact", 10f, DamagebleType.Turret, WeaponType.激光枪);
				go.GetComponent<CollisionEffectsController>().damageCooldown = 0.5f;
				var line = Build.Blanks(go.AddComponent<Ragdoll.Guns.Laser.LaserLine>());
				Build.Set(line, "line", go.GetComponent<LineRenderer>());
				Build.Set(line, "col", go.GetComponent<EdgeCollider2D>());
				Build.Set(line, "system", Particles(Child("Sparks", go, Vector2.zero), loop: true));
				Build.Set(line, "thickMat", new[] { Build.Blank<Material>() });
				Build.Set(line, "rayLenght", 20f);
				Build.Set(line, "maxSegmentLenght", 2f);
				Build.Set(line, "layersToHit", (LayerMask)(768 | -268435456));
			});
			Resources.AddPrefab("LaserTurret", go =>
			{
				go.layer = LayerMask.NameToLayer("Obstacle");
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<PhotonView>();
				var turret = go.AddComponent<Ragdoll.Guns.Laser.LaserTurret>();
				Build.Set(turret, "timeShooting", 2f);
				Build.Set(turret, "timeRest", 3f);
				Build.Set(turret, "lineForce", 10f);
				Build.Set(turret, "bulletPrefab", Get<CollisionEffectsController>("TurretLaser"));
				Build.Set(turret, "shootPoint", Child("ShootPoint", go, new Vector2(0f, 0.5f)).transform);
			});
			Resources.AddPrefab("MovingPlatform", go =>
			{
				go.AddComponent<PhotonView>();
				var mover = go.AddComponent<WaypointMover>();
				mover.platform = Child("Board", go, Vector2.zero, typeof(BoxCollider2D));
				mover.platform.layer = LayerMask.NameToLayer("Ground");
				mover.platform.GetComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);
				mover.myWaypoints = new System.Collections.Generic.List<Transform> { Child("From", go, Vector2.zero).transform, Child("To", go, new Vector2(0f, 5f)).transform };
				mover.mode = MoveMode.pingPong;
				mover.moveSpeed = 2f;
				mover.buttons = new OnOffButton[0];
			});
			Resources.AddPrefab("Trampoline", go =>
			{
				go.layer = LayerMask.NameToLayer("Obstacle");
				go.tag = "trampoline";
				go.AddComponent<Animator>();
				go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
				var tramp = go.AddComponent<TrampAnim>();
				tramp.playerVel = 20f;
				tramp.nonPlayerVel = 10f;
			});
			Resources.AddPrefab("Barrel", go =>
			{
				var body = Child("BarrelBody", go, Vector2.zero, typeof(BoxCollider2D));
				body.layer = LayerMask.NameToLayer("Obstacle");
				body.tag = "obstacle";
				var barrel = body.AddComponent<BarrelHealth>();
				barrel.health = 20f;
				barrel.deathEffect = Get("BarrelExplosion");
				var blast = Child("Blast", body, Vector2.zero).AddComponent<CircleCollider2D>();
				blast.isTrigger = true;
				blast.radius = 4f;
				blast.enabled = false; // on only as it explodes (BarrelHealth), so it blocks none of the bots' grid
				Build.Set(barrel, "explosionCol", blast);
				Build.Set(barrel, "explosionTime", 0.3f);
				Build.Set(barrel, "damage", 30f);
				Build.Set(barrel, "anim", body.AddComponent<Animator>());
				Validate(go);
			});
			Resources.AddPrefab("Crate", go =>
			{
				go.layer = LayerMask.NameToLayer("Obstacle");
				go.tag = "obstacle";
				go.AddComponent<BoxCollider2D>();
				go.AddComponent<ObjectHealth>().health = 30f;
				go.GetComponent<ObjectHealth>().deathEffect = Get("BarrelExplosion");
				Build.Set(go.GetComponent<ObjectHealth>(), "isCustom", true);
				// The two nodes of the bots' grid that the crate blocks, walkable again once it breaks (NodeTrigger).
				foreach (var side in new[] { "Left", "Right" })
				{
					var node = Child(side + "NodeTrigger", go, new Vector2(side == "Left" ? -0.5f : 0.5f, 0f), typeof(BoxCollider2D));
					node.layer = LayerMask.NameToLayer("NodeTrigger");
					node.GetComponent<BoxCollider2D>().isTrigger = true;
					node.AddComponent<ArtificialIntelligence.Path.NodeTrigger>();
				}
				Validate(go);
			});
			Resources.AddPrefab("Chain", go =>
			{
				// Links hung one under another, the top one from the world, each by its hinge; the last one is pushed.
				ChainHealth upper = null;
				for (int i = 1; i <= 4; i++)
				{
					var link = Child("ChainLink" + i, go, new Vector2(0f, 9f - i), typeof(BoxCollider2D));
					link.layer = LayerMask.NameToLayer("Obstacle");
					link.tag = "obstacle";
					var health = link.AddComponent<ChainHealth>();
					health.health = 20f;
					health.upperJoint = link.AddComponent<HingeJoint2D>();
					health.upperJoint.connectedBody = upper?.GetComponent<Rigidbody2D>();
					if (upper != null) upper.lowerJoint = health.upperJoint;
					upper = health;
				}
				upper.gameObject.AddComponent<ChainImpulse>().force = new Vector2(5f, 0f);
				Validate(go);
			});
			Resources.AddPrefab("TorsionPlatform", go =>
			{
				var board = Child("TorsionBoard", go, new Vector2(0f, 4f), typeof(BoxCollider2D));
				board.layer = LayerMask.NameToLayer("Ground");
				board.GetComponent<BoxCollider2D>().size = new Vector2(4f, 0.5f);
				board.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
				var torsion = board.AddComponent<TorsionPlatform>();
				Build.Set(torsion, "isTorsion", true);
				Build.Set(torsion, "torsionSpeed", 30f);
			});
		}

		/// <summary>A trap that hurts and pushes every fighter it touches, again after its cooldown.</summary>
		static NonBulletCon Trap(GameObject go, string impact, float damage, TrapsType type, float cooldown)
		{
			go.layer = LayerMask.NameToLayer("Trap");
			go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
			go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			var con = go.AddComponent<NonBulletCon>();
			con.effectsList = Impact(impact, damage, DamagebleType.Traps, WeaponType.机枪, type);
			con.damageCooldown = cooldown;
			return con;
		}
	}
}
