// The fight levels (LevelSettings.botLevels, pvpLevels): the ground, walls and bounds, spawn points, the guns,
// pickups and traps of each level, the pool, the bots' path grid and item database, and the managers; the HUD,
// input and results are in LevelUi.cs. Start order follows build order here, so the spawners come before the
// health manager that registers the fighters.
using System;
using System.Linq;
using ArtificialIntelligence;
using ArtificialIntelligence.BotDatabase;
using Cinemachine;
using Managers;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Example
{
	public static partial class LevelScene
	{
		/// <summary>Per level: the guns lying ready, the pickups and the traps, left to right.</summary>
		static readonly string[][][] Layouts =
		{
			new[] { new[] { "MachineGun", "AcidGun" }, new[] { "BasicShield", "FirstAid" }, new[] { "Thorns", "Chain", "TorsionPlatform" } },
			new[] { new[] { "LaserGun", "GrenadeLauncher" }, new[] { "MirrorShield", "JetBoost", "AntiGravity" }, new[] { "Saw", "GunTurret", "Trampoline" } },
			new[] { new[] { "CrabGun", "DragonGun" }, new[] { "LightningShield", "SpinesShield", "AmoebaBoost" }, new[] { "Barrel", "Crate", "Axe" } },
			new[] { new[] { "MachineGun", "LaserGun" }, new[] { "BasicShield", "FirstAid" }, new[] { "Thorns", "LaserTurret", "MovingPlatform" } },
		};

		static int sceneViews; // the editor numbers the PhotonViews of the scene's copies of prefabs

		public static void Build(string name)
		{
			sceneViews = 0;
			int level = Array.IndexOf(Scenes.Levels, name);
			var cam = Scenes.Camera();
			cam.orthographicSize = 12f;
			cam.transform.position = new Vector3(0f, 8f, -10f);
			var pp = cam.gameObject.AddComponent<PostProcessLayer>();
			var volume = cam.gameObject.AddComponent<PostProcessVolume>();
			World(level);

			var pool = Example.Build.Add<ObjectPooler>("ObjectPooler");
			pool.pooledObjectParent = pool.BulletParent = pool.transform;
			pool.itemsToPool = Prefabs.PooledEffects.Concat(Prefabs.PooledTraps).Concat(Prefabs.GunNames).Append("SuperAmoeba")
				.Select(n => new ObjectPoolItem { pooledObject = Prefabs.Get(n), pooledAmount = 3, isEffect = !Prefabs.GunNames.Contains(n) }).ToList();
			Example.Build.Set(pool, "BulletsToPool", new[] { "AcidBullet", "MachineGunBullet", "LaserLine", "CrabBullet", "DragonBullet", "Grenade" }.Concat(Prefabs.TrapBullets)
				.Select(n => new BulletsPoolItem { pooledBullet = Prefabs.Get<CollisionEffectsController>(n), pooledAmount = 10 }).ToList());

			var game = Example.Build.Go("GameManager", null, typeof(PhotonView));
			var mm = game.AddComponent<MultiplayerManager>();
			if (name.StartsWith("Arena")) Example.Build.Add<TwoPlayerGunFix>("TwoPlayerGunFix"); // the online levels
			mm.left = Point("PlayerSpawn", -6f);
			mm.right = Point("EnemySpawn", 6f);
			var bots = Example.Build.Add<BotCustomizer>("BotCustomizer");
			Example.Build.Set(bots, "allBots", Prefabs.Bots.ToList());
			Example.Build.Set(bots, "points", new[] { mm.right, Point("BotSpawn2", 10f), Point("BotSpawn3", 2f) });
			LevelBots.AddToLevel();
			var hdm = Example.Build.Go("HealthDamageManager", null, typeof(PhotonView)).AddComponent<HealthDamageManager>();
			Example.Build.Add<PlayFabStats>("PlayFabStats");
			Example.Build.Add<LevelSettingInfo>("LevelSettingInfo").levelSetting = (LevelSetting)(level % 4);
			var follow = Example.Build.Add<CinemachineVirtualCamera>("FollowCamera");
			Example.Build.Add<CameraGroupSetup>("CameraGroupSetup").followCam = follow;

			var layout = Layouts[level];
			var gunPoints = new[] { Point("GunSpawn1", -10f, 8f), Point("GunSpawn2", 10f, 8f), Point("GunSpawn3", 0f, 8f) };
			var spawner = Example.Build.Go("GunSpawner", null, typeof(PhotonView)).AddComponent<GunSpawner>();
			spawner.guns = Prefabs.GunNames.Select(n => Prefabs.Get<GunController>(n)).ToArray();
			spawner.points = gunPoints;
			spawner.firstDelay = 5f;
			spawner.spawnDelay = 10f;
			Place(layout[0], -3f, 1.5f, go => go.GetComponent<GunController>().disableAfterSpawn = false);
			Place(layout[1], -9f, 1f);
			Place(layout[2], 12f, 0.25f);

			var ui = Ui(mm, hdm, cam, pp, volume, follow);
			mm.results = ui;
		}

		/// <summary>Ground (walkable), walls the fighters jump off, a platform, and the bounds Rick teleports within.</summary>
		static void World(int level)
		{
			Block("Ground", new Vector2(0f, -0.5f), new Vector2(40f, 1f));
			Block("LeftWall", new Vector2(-20.5f, 10f), new Vector2(1f, 22f)).tag = "platSide";
			Block("RightWall", new Vector2(20.5f, 10f), new Vector2(1f, 22f)).tag = "platSide";
			Block("Platform", new Vector2(0f, 6f + level), new Vector2(8f, 0.5f));
			var bounds = Example.Build.Go("LevelBounds");
			bounds.layer = LayerMask.NameToLayer("Ignore Raycast");
			bounds.tag = "levelBounds";
			var poly = bounds.AddComponent<PolygonCollider2D>();
			poly.isTrigger = true;
			poly.points = new[] { new Vector2(-20f, -5f), new Vector2(20f, -5f), new Vector2(20f, 25f), new Vector2(-20f, 25f) };
		}

		static GameObject Block(string name, Vector2 pos, Vector2 size)
		{
			var go = Example.Build.Go(name);
			go.layer = LayerMask.NameToLayer("Ground");
			go.transform.position = pos;
			go.AddComponent<BoxCollider2D>().size = size;
			return go;
		}

		static Transform Point(string name, float x, float y = 1f)
		{
			var t = Example.Build.Go(name).transform;
			t.position = new Vector3(x, y, 0f);
			return t;
		}

		/// <summary>Scene copies of prefabs, named as the prefab, spaced 3 units apart from x.</summary>
		static void Place(string[] names, float x, float y, Action<GameObject> setup = null)
		{
			foreach (var n in names)
			{
				var go = UnityEngine.Object.Instantiate(Prefabs.Get(n), new Vector3(x, y, 0f), Quaternion.identity);
				go.name = n;
				foreach (var view in go.GetComponentsInChildren<PhotonView>(true)) view.ViewID = ++sceneViews;
				setup?.Invoke(go);
				x += 3f;
			}
		}
	}
}
