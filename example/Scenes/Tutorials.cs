// The four tutorial scenes, each a fight level with HealthDamageManager.tutorial set, a dummy enemy and SkipButton:
// "Tutorial 1" (move, jump and fire hints, take the gun, kill the dummy, the saw's scripted end), "Tutorial 2" (take
// the gun, kill, the floor button, the trampoline into the thorns, the player's scripted death, the prize chest, then
// Menu), "Tutorial_3.1" (the "How to disarm" popup, the gun, the kill) and "Tutorial_3.2" (the control-layout choice,
// the teleport, the last kill, the results' exit to Menu). Each kill ends the scene as its scripts chain it.
using System.Linq;
using ArtificialIntelligence;
using ArtificialIntelligence.BotDatabase;
using ArtificialIntelligence.Commands;
using Cinemachine;
using Managers;
using Person;
using Photon.Pun;
using Ragdoll.Arena;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
	public static partial class LevelScene
	{
		/// <summary>What the tutorial scenes share: the world, the pool, the managers, the player, the dummy enemy,
		/// the HUD, input and results, and the skip button that shows after a few seconds.</summary>
		static (ResultsHandler rh, Player player, Bot enemy) Tutorial(string next, bool toMenu = false, bool placePlayer = true)
		{
			var cam = Scenes.Camera();
			cam.orthographicSize = 12f;
			cam.transform.position = new Vector3(0f, 8f, -10f);
			var pp = cam.gameObject.AddComponent<PostProcessLayer>();
			var volume = cam.gameObject.AddComponent<PostProcessVolume>();
			World(0);

			var pool = B.Add<ObjectPooler>("ObjectPooler");
			pool.pooledObjectParent = pool.BulletParent = pool.transform;
			pool.itemsToPool = Prefabs.PooledEffects.Select(n => new ObjectPoolItem { pooledObject = Prefabs.Get(n), pooledAmount = 3, isEffect = true }).ToList();
			B.Set(pool, "BulletsToPool", new[] { "MachineGunBullet" }.Select(n => new BulletsPoolItem { pooledBullet = Prefabs.Get<CollisionEffectsController>(n), pooledAmount = 10 }).ToList());

			var game = B.Go("GameManager", null, typeof(PhotonView));
			var mm = game.AddComponent<MultiplayerManager>();
			mm.left = Point("PlayerSpawn", -6f);
			mm.right = Point("EnemySpawn", 6f);
			mm.skipCounter = true;
			B.Add<Database>("Database");
			var grid = B.Add<ArtificialIntelligence.Path.Grid>("Grid");
			grid.transform.position = new Vector3(0f, 10f, 0f);
			grid.unwalkableMask = 768;
			var hdm = B.Go("HealthDamageManager", null, typeof(PhotonView)).AddComponent<HealthDamageManager>();
			hdm.tutorial = true;
			B.Add<LevelSettingInfo>("LevelSettingInfo").levelSetting = LevelSetting.asia;
			var follow = B.Add<CinemachineVirtualCamera>("FollowCamera");
			B.Add<CameraGroupSetup>("CameraGroupSetup").followCam = follow;

			// The tutorial's fighters stand in the scene: in the first two the player, Mr. Moustache (so
			// MultiplayerManager spawns none; later ones spawn the hero the player chose), and a dummy enemy that
			// does not fight back.
			var player = placePlayer ? Object.Instantiate(Prefabs.Get("Man"), mm.left.position, Quaternion.identity) : null;
			if (player) player.name = "Player";
			var enemy = Object.Instantiate(Prefabs.Get("Bots/ManBot"), mm.right.position, Quaternion.identity);
			enemy.name = "Enemy";
			enemy.GetComponent<MainCommander>().enabled = false;
			enemy.GetComponent<Bot>().health = 10f;

			var rh = Ui(mm, hdm, cam, pp, volume, follow);
			mm.results = rh;
			// After the results, which close their canvas (and its achievement popup) before it starts: the popup
			// that coins paid during the tutorial would show is not found then.
			B.Add<PlayFabStats>("PlayFabStats");
			if (player) rh.inputCanvas.GetComponent<InputSelector>().pl = player.GetComponent<Player>();

			var canvas = B.Canvas("SkipCanvas");
			var skip = canvas.gameObject.AddComponent<SkipButton>();
			skip.button = B.Button("Skip", canvas.transform, skip.LoadScene).gameObject;
			skip.timeToWait = 3f;
			skip.nextLevelName = next;
			skip.toMenu = toMenu;
			// The coins plate that skipping to the menu pays the tutorial's prize into.
			var coins = canvas.gameObject.AddComponent<CoinsHandler>();
			coins.coinsText = B.Text("TutorialCoins", canvas.transform);
			return (rh, player ? player.GetComponent<Player>() : null, enemy.GetComponent<Bot>());
		}

		/// <summary>A hint arrow over a place, shown or hidden by the tutorial's scripts.</summary>
		static GameObject Arrow(string name, float x, bool active)
		{
			var go = B.Go(name, null, typeof(SpriteRenderer));
			go.transform.position = new Vector3(x, 4f, 0f);
			go.SetActive(active);
			return go;
		}

		/// <summary>A zone the player walks into (the host's touch).</summary>
		static GameObject Zone(string name, float x)
		{
			var go = B.Go(name);
			go.transform.position = new Vector3(x, 1f, 0f);
			var box = go.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(2f, 4f);
			return go;
		}

		/// <summary>The wall that closes the way back and slides down when the step is done.</summary>
		static TutorialWallAnim Wall(float x)
		{
			var wall = Block("Wall", new Vector2(x, 3f), new Vector2(1f, 6f)).AddComponent<TutorialWallAnim>();
			wall.speed = 5f;
			wall.endPos = -3f;
			return wall;
		}

		/// <summary>The wall at the camera's left edge that keeps the player from walking back (TutorColliderSetter):
		/// placed once by the follow camera, or, for two fighters, moved with the main camera until the enemy is dead.</summary>
		static TutorColliderSetter Edge(ResultsHandler rh, Bot enemy)
		{
			var edge = Block("LeftEdge", new Vector2(-18f, 10f), new Vector2(1f, 22f)).AddComponent<TutorColliderSetter>();
			edge.cam = rh.deathCam;
			edge.cam2 = rh.gameCam;
			edge.forTwo = enemy != null;
			edge.health = enemy;
			return edge;
		}

		static CinemachineVirtualCamera Cam(string name)
		{
			var cam = B.Add<CinemachineVirtualCamera>(name);
			cam.enabled = false;
			return cam;
		}

		static GameObject Gun(string name, float x)
		{
			var gun = Object.Instantiate(Prefabs.Get(name), new Vector3(x, 1.5f, 0f), Quaternion.identity);
			gun.name = name;
			gun.GetComponent<GunController>().disableAfterSpawn = false;
			return gun;
		}

		/// <summary>Move, then jump, then fire: the hints of TutorialJoystick, each gone at the first touch of its control.</summary>
		public static void Tutorial1()
		{
			var (rh, player, enemy) = Tutorial("Tutorial 2");
			Edge(rh, null);
			var input = rh.inputCanvas.GetComponent<InputSelector>();
			var hints = B.Go("TutorialHints", rh.inputCanvas.transform, typeof(RectTransform)).AddComponent<TutorialJoystick>();
			hints.firstDelay = hints.secondDelay = 0.5f;
			hints.moveAnim = B.Go("MoveHint", hints.transform, typeof(RectTransform));
			B.Text("MoveText", hints.moveAnim.transform, "HOLD & MOVE");
			hints.jumpAnim = B.Go("JumpHint", hints.transform, typeof(RectTransform));
			hints.jumpText = B.Text("JumpText", hints.jumpAnim.transform);
			hints.fireAnim = B.Go("FireHint", hints.transform, typeof(RectTransform));
			hints.fireText = B.Text("FireText", hints.fireAnim.transform);
			hints.moveJoyst = input.leftJoyObj.GetComponentsInChildren<Image>();
			hints.fireJoyst = input.rightJoyObj.GetComponentsInChildren<Image>();
			hints.jumpBut = new[] { input.jumpButton.GetComponent<Image>() };
			Touched(input.leftJoyObj, TutorJoystDisable.TutorType.move, hints.moveAnim, hints);
			Touched(input.jumpButton, TutorJoystDisable.TutorType.jump, hints.jumpAnim, hints);
			Touched(input.rightJoyObj, TutorJoystDisable.TutorType.fire, hints.fireAnim, hints);

			Gun("MachineGun", -3f).AddComponent<TutorTakeGun>();
			Zone("FireZone", 0f).AddComponent<TutorJoystEnable>().tutorCon = hints;
			var dead = enemy.gameObject.AddComponent<HealthTutor>();
			dead.thisArrow = Arrow("EnemyArrow", 6f, true);
			dead.nextArrow = Arrow("SawArrow", 12f, false);
			dead.followCam = rh.deathCam;
			dead.deathCam = Cam("DeathCamera");
			dead.wall = Wall(9f);

			var saw = Object.Instantiate(Prefabs.Get("Saw"), new Vector3(12f, 0.5f, 0f), Quaternion.identity);
			saw.name = "Saw";
			var end = saw.AddComponent<TutorialSawEnd>();
			end.effector = saw.AddComponent<BuoyancyEffector2D>();
			end.effector.enabled = false;
			end.waterSprite = B.Go("Water", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			end.sawSprites = new[] { saw.GetComponent<SpriteRenderer>() };
			end.waterEndColor = end.sawEndColor = Color.red;
			end.changeColorTime = 1f;
			end.endCam = Cam("EndCamera");
			end.endTimeScale = 0.3f;
			end.changeTime = 0.5f;
			end.fullTimescaleWaitTime = 0.5f;
			end.breakForce = end.breakTorque = 100f;
		}

		/// <summary>A control whose first tap hides its hint (TutorJoystDisable); the host's click is that tap.</summary>
		static void Touched(GameObject control, TutorJoystDisable.TutorType type, GameObject hint, TutorialJoystick hints)
		{
			var touched = control.AddComponent<TutorJoystDisable>();
			touched.type = type;
			touched.animObject = hint;
			touched.tutorCon = hints;
			control.AddComponent<Button>().onClick.AddListener(() => touched.OnPointerDown(null));
		}

		/// <summary>Take the gun (a wall goes down), kill (another one goes down), stand on the button that opens the door, then the trampoline throws the
		/// player onto the thorns: the scripted death ends the fight, and the prize chest leads to the menu.</summary>
		public static void Tutorial2()
		{
			var (rh, player, enemy) = Tutorial("Menu", true);
			Edge(rh, enemy);
			var gunZone = Zone("GunZone", -3f).AddComponent<GunPickUpTutor2>();
			gunZone.cam = Cam("GunCamera");
			gunZone.thisArrow = Arrow("GunArrow", -3f, true);
			gunZone.nextArrow = Arrow("EnemyArrow", 6f, false);
			gunZone.wallAnim = Wall(1.5f);
			Gun("MachineGun", -3f).AddComponent<TutorTakeGun>();
			var dead = enemy.gameObject.AddComponent<HealthTutor>();
			dead.thisArrow = gunZone.nextArrow;
			dead.nextArrow = Arrow("ButtonArrow", 9f, false);
			dead.followCam = rh.deathCam;
			dead.deathCam = Cam("DeathCamera");
			dead.wall = Wall(7.5f);

			var button = Zone("FloorButton", 9f);
			button.AddComponent<SpriteRenderer>();
			var onOff = button.AddComponent<OnOffButton>();
			onOff.onSprite = B.Blank<Sprite>();
			onOff.offSprite = B.Blank<Sprite>();
			button.AddComponent<TutorButtonPressed>();
			// The door that the button opens: it moves down to its waypoint (WaypointMover).
			var door = Block("Door", new Vector2(12f, 3f), new Vector2(1f, 6f));
			var mover = door.AddComponent<WaypointMover>();
			mover.platform = door;
			mover.buttons = new[] { onOff };
			mover.myWaypoints = new System.Collections.Generic.List<Transform> { Point("DoorOpen", 12f, -3f) };

			var tramp = Object.Instantiate(Prefabs.Get("Trampoline"), new Vector3(14f, 0.25f, 0f), Quaternion.identity);
			tramp.name = "Trampoline";
			var throws = tramp.AddComponent<TrampTutor>();
			throws.forceDir = new Vector2(1f, 2f);
			throws.velocity = 20f;
			throws.endTimeScale = 0.3f;
			throws.changeTime = 0.5f;
			throws.toDisable = dead.nextArrow;
			// Thorns that kill at a touch: the tutorial's death trap.
			var thorns = B.Go("Thorns");
			thorns.transform.position = new Vector3(18f, 0.25f, 0f);
			thorns.layer = LayerMask.NameToLayer("Trap");
			thorns.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			thorns.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
			thorns.AddComponent<NonBulletCon>().effectsList = Prefabs.Impact("DeathThornsImpact", 200f, DamagebleType.Traps, WeaponType.机枪, TrapsType.Thorns);
			var pierce = thorns.AddComponent<ThornsTutor>();
			pierce.forceDir = Vector2.up;
			pierce.velocity = 5f;
			var death = player.gameObject.AddComponent<HealthTutor2>();
			death.systems = new ParticleSystem[0];
			death.cam = Cam("EndCamera");
			// The box over the dummy's body, on once the player is dead: the body lying in it for a while of the slowed time
			// ends the slow motion and opens the win panel (SkipTrigger).
			var skip = Zone("SkipZone", 6f).AddComponent<SkipTrigger>();
			B.Set(skip, "health", player);
			skip.colToEnable = skip.GetComponent<BoxCollider2D>();
			skip.fixedTimeToSkip = 0.3f;
		}

		/// <summary>How to disarm: the popup, the gun (a punch that knocks it out of a fighter's hands logs the disarm,
		/// AfterPunchDrop), then the kill.</summary>
		public static void Tutorial31()
		{
			var (rh, player, enemy) = Tutorial("Tutorial_3.2", false, false);
			var popup = Popup(rh, "DisarmPopup", "How to disarm", "disarm");
			// The hint beside the popup, gone once the player holds a gun (DisarmText).
			B.Text("DisarmText", popup.transform, "disarm").gameObject.AddComponent<DisarmText>();
			var gun = Gun("MachineGun", 3f);
			gun.AddComponent<AfterPunchDrop>();
			Arrow("GunArrow", 3f, true);
			enemy.gameObject.AddComponent<TutorialEnd>();
			Arrow("EnemyArrow", 6f, true);
		}

		/// <summary>The control-layout choice first (its popup pauses the game until it is made), the teleport, the kill, and
		/// the results whose exit goes to the menu.</summary>
		public static void Tutorial32()
		{
			var (rh, player, enemy) = Tutorial("Menu", true, false);
			rh.gameObject.AddComponent<Tutor32End>();
			// The results' upgrades: arrows point at the menu and a purchase, then at the exit (Tutorial32Arrows).
			var results = rh.gameOverCanvas.transform;
			B.Set(rh, "upgrades", MenuProgress.Upgrades(results, Button("Upgrades", results, null).onClick));
			var arrows = results.gameObject.AddComponent<Tutorial32Arrows>();
			arrows.scrollArrow = B.Image("UpgradesArrow", results).gameObject;
			arrows.buyArrows = B.Image("BuyArrow", results).gameObject;
			arrows.exitArrow = B.Image("ExitArrow", results).gameObject;
			var popup = Popup(rh, "ControlsPopup", "Choose your controls", null);
			var choice = popup.gameObject.AddComponent<TutorControls>();
			choice.selected = B.Blank<Sprite>();
			choice.notSelected = B.Blank<Sprite>();
			choice.bg = popup.bg;
			choice.fixedj = B.Button("FixedJoysticks", popup.panel.transform, choice.SelectFixed).GetComponent<Image>();
			choice.floatj = B.Button("FloatJoysticks", popup.panel.transform, choice.SelectFloat).GetComponent<Image>();
			choice.buttons = B.Button("JoyAndButtons", popup.panel.transform, choice.SelectButtons).GetComponent<Image>();

			var pad = Zone("Teleport", -1f);
			pad.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			var dest = Point("TeleportExit", 4f, 3f);
			var jump = pad.AddComponent<DoodleJump>();
			B.Set(jump, "destinationPoint", dest);
			B.Set(jump, "forceAmount", 10f);
			var direction = typeof(DoodleJump).GetField("enteringDirectionType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			direction.SetValue(jump, System.Enum.ToObject(direction.FieldType, 1)); // Right: the player comes from the left
			pad.AddComponent<TeleportAnalityc>();
			Gun("MachineGun", 4f);
			Arrow("GunArrow", 4f, true);
			enemy.gameObject.AddComponent<TutorialEnd>();
			Arrow("EnemyArrow", 6f, true);
		}

		/// <summary>A tutorial popup (BoxAnim) that pauses the game until it is closed.</summary>
		static BoxAnim Popup(ResultsHandler rh, string name, string title, string close)
		{
			var canvas = B.Canvas(name);
			var box = canvas.gameObject.AddComponent<BoxAnim>();
			box.bg = Layout(name + "BG", canvas.transform);
			box.panel = Layout(name + "Panel", canvas.transform);
			B.Text(name + "Title", box.panel.transform, title);
			if (close != null) B.Text("Close" + name + "Text", B.Button("Close" + name, box.panel.transform, box.Hide).transform, close);
			box.bg.gameObject.SetActive(false);
			box.panel.gameObject.SetActive(false);
			return box;
		}
	}
}
