// The traps and obstacles of the levels: saw, thorns and bomb (NonBulletCon/ExplosionCon), the gun turret
// with its floor button, the trampoline, the explosive barrel and the crate; and the sudden death's bomb rain.
using Ragdoll.Obstacle;
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		internal static readonly string[] PooledTraps = { "FallingBomb", "BarrelExplosion", "TurretBullet", "BombRain" };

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
				Validate(go);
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
