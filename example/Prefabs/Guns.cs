// The guns (one a WeaponType), their GunObject settings and their pooled bullets: plain bullets, the laser
// line, the homing dragon bullet, the walking crab and the grenade.
using System;
using Ragdoll.Arena;
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		/// <summary>The guns, in WeaponType order.</summary>
		internal static readonly string[] GunNames = { "AcidGun", "MachineGun", "LaserGun", "CrabGun", "DragonGun", "GrenadeLauncher" };

		/// <summary>
		/// For each gun, the Impact and Bullet arguments run first: an impact settings asset, then
		/// a pooled bullet prefab that carries it. Gun then fills the GunObject asset and registers
		/// the gun prefab.
		/// </summary>
		static void Guns()
		{
			// AcidGun is held with one hand; its bullets fly at speed 20 with a fire rate of 0.3.
			Gun("AcidGun", false, WeaponType.AcidGun, Bullet("AcidBullet", Impact("AcidImpact", 8f, DamagebleType.Gun, WeaponType.AcidGun)), 20f, 0.3f);
			Gun("MachineGun", true, WeaponType.机枪, Bullet("MachineGunBullet", Impact("MachineGunImpact", 5f, DamagebleType.Gun, WeaponType.机枪)), 30f, 0.1f);
			// Bullet speed is 0 here. The callback runs on the asset after Gun's defaults, so it
			// can override them: three shots, then a 1.5 s cooldown.
			Gun("LaserGun", true, WeaponType.激光枪, Laser(), 0f, 0.3f, g =>
			{
				g.bulletType = GunObject.btype.line;
				g.shootType = GunObject.type.hasCooldown;
				g.shotsToCooldown = 3;
				g.cooldownTime = 1.5f;
				g.lineForce = 20f;
			});
			Gun("CrabGun", false, WeaponType.CrabGun, Crab(), 10f, 1f);
			// The DragonGunBullet on this bullet gets a force of 20 and a distance of 8.
			Gun("DragonGun", true, WeaponType.DragonGun, Bullet("DragonBullet", Impact("DragonImpact", 10f, DamagebleType.Gun, WeaponType.DragonGun), go =>
			{
				var homing = go.AddComponent<DragonGunBullet>();
				homing.force = 20f;
				homing.distance = 8f;
			}), 15f, 0.5f);
			// Passing ExplosionCon as the bullet's controller makes BulletDestroy end the grenade
			// by lifetime only, and Explosive gives it a 2 s fuse.
			Gun("GrenadeLauncher", true, WeaponType.GrenadeLauncher, Bullet("Grenade", Impact("GrenadeImpact", 30f, DamagebleType.Gun, WeaponType.GrenadeLauncher), go => Explosive(go, 2f), typeof(ExplosionCon)), 15f, 1f);
		}

		/// <summary>Hit settings: damage, death force, the pooled impact effects, and which sounds.</summary>
		internal static ImpactEffectsList Impact(string name, float damage, DamagebleType kind, WeaponType weapon, TrapsType trap = TrapsType.Bomb)
		{
			// Whatever Asset returns is then overwritten field by field, so the values in code win
			// over the stored ones.
			var fx = Asset<ImpactEffectsList>(name);
			fx.damage = damage;
			// Every impact built here shares a death force of 20.
			fx.deathForce = 20f;
			fx.wallImpact = Get("WallImpact");
			fx.bodyImpact = Get("BodyImpact");
			fx.damagebleType = kind;
			fx.type = weapon;
			// Bomb is the default trap type when the caller gives none.
			fx.trapsType = trap;
			return fx;
		}

		static void Gun(string name, bool twoHands, WeaponType type, CollisionEffectsController bullet, float speed, float fireRate, Action<GunObject> more = null)
		{
			// The settings go on the asset before the prefab builder is registered, and the
			// builder hands every gun prefab that same asset object.
			var asset = Asset<GunObject>(name);
			asset.weaponType = type;
			asset.bullet = bullet;
			asset.bulletSpeed = speed;
			asset.fireRate = fireRate;
			asset.shootDelayTime = type == WeaponType.机枪 || type == WeaponType.激光枪 ? 0.05f : 0f; // a bot holds its stick one fixed step for the others (Bot.AimFireOffset)
			asset.halfSpreadAngle = 2f;
			asset.aimLength = 6f;
			asset.shellPrefab = Get("Shell");
			// Runs last, so its values replace the defaults set above.
			more?.Invoke(asset);
			Resources.AddPrefab(name, go =>
			{
				go.layer = LayerMask.NameToLayer("Gun");
				// Only two-handed guns are tagged twoHandGun.
				if (twoHands) go.tag = "twoHandGun";
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				// Beside the body and the trigger below, a two-handed gun gets a DistanceJoint2D
				// and a one-handed gun a SpringJoint2D, both disabled at build.
				go.AddComponent<Rigidbody2D>();
				go.AddComponent<Photon.Pun.PhotonView>();
				var col = go.AddComponent<CircleCollider2D>();
				col.isTrigger = true;
				col.radius = 0.7f;
				(twoHands ? (Joint2D)go.AddComponent<DistanceJoint2D>() : go.AddComponent<SpringJoint2D>()).enabled = false;
				var gun = go.AddComponent<GunController>();
				gun.asset = asset;
				gun.shootPoint = Child("ShootPoint", go, new Vector2(0.8f, 0f)).transform;
				gun.shellPosition = Child("ShellPosition", go, new Vector2(0f, 0.1f)).transform;
				gun.notTakenEffect = Particles(Child("NotTaken", go, Vector2.zero), 5f, loop: true);
				// The flash is a child of the shoot point. It waits to be played, whereas the
				// looping NotTaken effect plays on its own.
				gun.flash = Particles(Child("Flash", gun.shootPoint.gameObject, Vector2.zero), 0.1f, playOnAwake: false);
			});
		}

		/// <summary>
		/// con must be CollisionEffectsController or a type derived from it, or the cast in the
		/// builder throws InvalidCastException.
		/// </summary>
		static CollisionEffectsController Bullet(string name, ImpactEffectsList fx, Action<GameObject> more = null, Type con = null)
		{
			return Resources.AddPrefab(name, go =>
			{
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<Rigidbody2D>().gravityScale = 0f;
				go.AddComponent<CircleCollider2D>().radius = 0.15f;
				((CollisionEffectsController)go.AddComponent(con ?? typeof(CollisionEffectsController))).effectsList = fx;
				// With the default controller a bullet ends on collision or after its 5 s
				// lifetime. With a custom controller it ends on lifetime only, leaving hits to
				// that controller.
				var destroy = go.AddComponent<BulletDestroy>();
				destroy.type = con == null ? BulletDestroy.disableType.lifeTimeAndCollision : BulletDestroy.disableType.lifeTime;
				destroy.lifeTime = 5f;
				// Runs after every component above is on the object, so Explosive finds the
				// ExplosionCon added from con.
				more?.Invoke(go);
			}).GetComponent<CollisionEffectsController>();
		}

		/// <summary>Explodes on a body or after its time, hurting every damageable within 3 units.</summary>
		static void Explosive(GameObject go, float time)
		{
			// Needs an ExplosionCon already on the object, which Bullet adds when given
			// typeof(ExplosionCon).
			var con = go.GetComponent<ExplosionCon>();
			con.grenadeBodyTime = true;
			con.timeToExplosion = time;
			con.explosionTime = 0.2f;
			// The blast is a trigger circle of radius 3 on its own child object.
			con.explosionCol = Child("Explosion", go, Vector2.zero).AddComponent<CircleCollider2D>();
			con.explosionCol.isTrigger = true;
			con.explosionCol.radius = 3f;
		}

		static CollisionEffectsController Laser()
		{
			return Resources.AddPrefab("LaserLine", go =>
			{
				go.AddComponent<LineRenderer>();
				go.AddComponent<EdgeCollider2D>();
				go.AddComponent<CollisionEffectsController>().effectsList = Impact("LaserImpact", 15f, DamagebleType.Gun, WeaponType.激光枪);
				// Blanks fills the LineDrawer's single art fields. thickMat is set by hand because
				// Blanks leaves arrays of Unity objects alone.
				var line = Build.Blanks(go.AddComponent<LineDrawer>());
				line.thickMat = new[] { Build.Blank<Material>() };
				line.thinWidth = 0.1f;
				line.thinTime = 0.1f;
				line.fadeTime = 0.3f;
				line.rayLenght = 20f;
				line.maxSegmentLenght = 2f;
				line.layersToHit = 768 | -268435456; // walkable and body layers
			}).GetComponent<CollisionEffectsController>();
		}

		/// <summary>The crab walks along the ground towards the other fighter and explodes on a body or after its time.</summary>
		static CollisionEffectsController Crab()
		{
			// Built like the grenade, with ExplosionCon as its controller, but with a 4 s fuse
			// instead of 2 s.
			return Bullet("CrabBullet", Impact("CrabImpact", 25f, DamagebleType.Gun, WeaponType.CrabGun), go =>
			{
				Explosive(go, 4f);
				go.AddComponent<TrailRenderer>();
				// ProjectileRotation and CrabController both drive the bullet's one Rigidbody2D.
				go.AddComponent<ProjectileRotation>().rb = go.GetComponent<Rigidbody2D>();
				var crab = go.AddComponent<CrabController>();
				crab.rb = go.GetComponent<Rigidbody2D>();
				crab.horSpeed = 4f;
				// The same 768 mask that FieldOfView.obstacleMask uses for bots.
				crab.defaultTerrainLayerMask = 768;
				crab.downRayProperties = new MovementRayProperties { distanceFromCenter = 0.2f, rayLength = 1f };
				crab.horizontalRayProperties = new MovementRayProperties { distanceFromCenter = 0.2f, rayLength = 0.5f };
				crab.endAnim = Child("EndAnim", go, Vector2.zero).AddComponent<Animator>();
				crab.moveAnim = Child("MoveAnim", go, Vector2.zero).AddComponent<Animator>();
				crab.trigger = Child("Trigger", go, Vector2.zero).AddComponent<CircleCollider2D>();
				crab.trigger.isTrigger = true;
			}, typeof(ExplosionCon));
		}
	}
}
