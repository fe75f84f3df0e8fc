// The fighters: for every HeroType the player's prefab (loaded by that name), the bot's prefab (BotCustomizer)
// and the character of the results screen (ResultsHandler.characters), all from one builder. A fighter is a
// ragdoll whose root is the chest (Health.bodyRB takes the root's children) with head, arms, knuckles and legs.
using System;
using System.Collections.Generic;
using ArtificialIntelligence;
using ArtificialIntelligence.Commands;
using ArtificialIntelligence.Data;
using ArtificialIntelligence.Sight;
using Managers;
using Person;
using Person.Helpers;
using Photon.Pun;
using Ragdoll.Arena;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

namespace Example
{
	public static partial class Prefabs
	{
		/// <summary>The bots by hero, for BotCustomizer.allBots.</summary>
		internal static readonly List<BotStruct> Bots = new List<BotStruct>();
		/// <summary>
		/// One results character per HeroType, in enum order, alongside Bots.
		/// </summary>
		internal static readonly List<GameObject> EndCharacters = new List<GameObject>();

		/// <summary>
		/// Clears both lists first, so running registration again does not duplicate entries. Each
		/// foreach iteration has its own hero variable, so every builder lambda keeps the hero it
		/// was made for.
		/// </summary>
		static void Heroes()
		{
			Bots.Clear();
			EndCharacters.Clear();
			foreach (HeroType hero in Enum.GetValues(typeof(HeroType)))
			{
				// The player's prefab is named exactly as the HeroType value.
				Resources.AddPrefab(hero.ToString(), go => Fighter(go, hero, false));
				// Whatever its hero, a bot is called Enemy, so that a player can name it in the host's commands.
				var bot = Resources.AddPrefab("Bots/" + hero + "Bot", go => Fighter(go, hero, true));
				bot.name = "Enemy";
				// The entry holds the Bot component of the registered bot prefab.
				Bots.Add(new BotStruct { heroType = hero, botPrefab = bot.GetComponent<Bot>() });
				EndCharacters.Add(Resources.AddPrefab("End/" + hero, go => go.AddComponent<Animator>()));
			}
		}

		/// <summary>
		/// Shared by the player and bot prefabs. The chest components and body parts come first,
		/// then the nested settings, then Validate. bodyRB is filled last, so it sees every child.
		/// </summary>
		static void Fighter(GameObject go, HeroType hero, bool isBot)
		{
			go.layer = isBot ? 30 : 31; // LevelSettings.layerMask: enemyBodyLayer, bodyLayer
			go.tag = "Player";
			var chest = go.AddComponent<Rigidbody2D>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
			var reach = go.AddComponent<CircleCollider2D>(); // the melee reach, MeleeCon's trigger
			reach.isTrigger = true;
			reach.radius = 1.5f;
			var sprite = go.AddComponent<SpriteRenderer>();
			sprite.sprite = Build.Blank<Sprite>();
			go.AddComponent<PhotonView>();
			var target = go.AddComponent<Target>();
			target.type = isBot ? TargetType.Bot : TargetType.Player;
			// Bot or Player is added as the one Health of this fighter.
			Health health = isBot ? (Health)go.AddComponent<Bot>() : go.AddComponent<Player>();
			// If adding Bot or Player already put a GunPosition or MeleeCon on the object, that
			// one is reused rather than adding a second.
			var gp = go.GetComponent<GunPosition>() ?? go.AddComponent<GunPosition>();
			var melee = go.GetComponent<MeleeCon>() ?? go.AddComponent<MeleeCon>();
			var specials = go.AddComponent<SpecialsCon>();
			// If no SpecialType value has the hero's name, TryParse leaves specialType at its
			// default value.
			Enum.TryParse(hero.ToString(), out specials.specialType);

			// The head sits 1.2 above the chest and is hinged to it.
			var head = Child("Head", go, new Vector2(0f, 1.2f), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D));
			head.tag = "head";
			head.GetComponent<HingeJoint2D>().connectedBody = chest;
			// Arms go at x ±0.6, legs at ±0.3.
			var left = Arm("Left", go, -0.6f, chest);
			var right = Arm("Right", go, 0.6f, chest);
			var leftLeg = LegPart("LeftLeg", go, -0.3f, chest);
			var rightLeg = LegPart("RightLeg", go, 0.3f, chest);
			health.deathEffect = Child("DeathEffect", go, Vector2.zero);
			Particles(health.deathEffect);
			var mark = Child("Mark", go, new Vector2(0f, 2f), typeof(SpriteRenderer)).AddComponent<Mark>();
			mark.target = go.transform;
			mark.yOffset = 1.3f;
			health.UIImage = Build.Blank<Sprite>();
			health.current = target;

			gp.type = isBot ? CharacterType.Bot : CharacterType.Player;
			gp.chest = chest;
			// The arms GunPosition uses are the forearms' distance joints. The shooting arm is the
			// right upper arm's body.
			gp.leftArm = left.elbow.GetComponent<DistanceJoint2D>();
			gp.rightArm = right.elbow.GetComponent<DistanceJoint2D>();
			gp.shootingArm = right.shoulder.GetComponent<Rigidbody2D>();
			gp.oneHandDefaultPos = new Vector2(0.8f, 0.2f);
			gp.gunDefaultPosition = new Vector2(0.8f, 0f);
			gp.joystickMod = Vector2.one;
			melee.leftHand = left;
			melee.rightHand = right;
			// Only a hero whose SpecialType is HarleyQueen gets a hammer.
			if (specials.specialType == SpecialType.HarleyQueen) gp.harleyHammer = Hammer(go, gp);

			// The left leg gets a startTime of 0.5; the right leg keeps the default.
			var legs = (LegsAnimation)Nested(health, "legs",
				("rightLeg", new Leg { rb = rightLeg.rb, knee = rightLeg.transform }),
				("leftLeg", new Leg { rb = leftLeg.rb, knee = leftLeg.transform, startTime = 0.5f }));
			// Fills the leg animation's empty curve and art fields.
			Build.Blanks(legs);
			// Field names here are strings and must match the declared names exactly. Elbows bend
			// within -150..0 normally and 0..150 when flipped; knees within 0..100 and -100..0.
			Nested(health, "iAnimation", ("spritesToFlip", new[] { sprite }), ("transformToFlip", new[] { head.transform }),
				("elbowJoints", new[] { left.elbow, right.elbow }), ("kneeJoints", new[] { leftLeg.knee, rightLeg.knee }),
				("elbowNormalMin", -150f), ("elbownNormalMax", 0f), ("elbowFlipMin", 0f), ("elbowFlipMax", 150f),
				("kneeNormalMin", 0f), ("kneeNormalMax", 100f), ("kneeFlipMin", -100f), ("kneeFlipMax", 0f));
			// No gravity pulls the ragdoll down here, so no extra upward force holds it up.
			Nested(health, "iBalance", ("chestRb", chest), ("desiredHeight", 1f), ("pullUpForce", 10f), ("leadTime", 0.3f),
				("additionalUpwardForce", 0f), ("uprightForce", 10f), ("midAirUpRightForce", 10f), ("downUpRightForce", 20f),
				("standUpRightForce", 40f), ("midAirSpringFreq", 1f), ("downSpringFreq", 5f));
			// Both legs' spring joints go to movement, with a top horizontal speed of 8 and a jump
			// force of 12.
			Nested(health, "iMove", ("legsSJ", new[] { leftLeg.spring, rightLeg.spring }), ("stopVel", 0.5f), ("horSpeed", 30f),
				("maxVelX", 8f), ("jumpForce", 12f), ("sideJumpVel", 10f));

			// The bot branch does not add FieldOfView or MainCommander; it expects them already on
			// the object.
			if (isBot)
			{
				go.GetComponent<FieldOfView>().EyePoint = head.transform;
				go.GetComponent<FieldOfView>().obstacleMask = 768; // LevelSettings.layerMask.walkableLayer
				// Each bot build loads AIEasy again, and it throws if that asset is missing.
				go.GetComponent<MainCommander>().assetManager = new BotAssetManager { asset = Build.Asset<AIEasy>("AIEasy") };
				Nested(health, "botDebug");
			}
			else
			{
				// One InputManager is shared by the Player and its GunPosition.
				var input = go.AddComponent<InputManager>();
				((Player)health).inputManager = input;
				((Player)health).gunPos = gp;
				gp.inputManager = input;
			}
			Validate(go);
			// Keeps the chest plus the bodies whose parent is the root: head, upper arms, forearms
			// and legs. The knuckles, nested under the forearms, are left out, and so is Harley's
			// hammer, since GetComponentsInChildren skips inactive objects by default.
			health.bodyRB = Array.FindAll(go.GetComponentsInChildren<Rigidbody2D>(), rb => rb.transform == go.transform || rb.transform.parent == go.transform);
		}

		/// <summary>Upper arm on the shoulder hinge; forearm on the elbow hinge, holding the gun with its distance
		/// joint; the knuckle under the forearm (Knuckle finds the GunPosition two levels up).</summary>
		static MeleeHand Arm(string side, GameObject root, float x, Rigidbody2D chest)
		{
			// The upper arm is hinged to the chest, and the forearm is hinged to the upper arm.
			// Both are children of the root, at heights 0.5 and -0.1.
			var upper = Child(side + "UpperArm", root, new Vector2(x, 0.5f), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HingeJoint2D));
			var shoulder = upper.GetComponent<HingeJoint2D>();
			shoulder.connectedBody = chest;
			var fore = Child(side + "Forearm", root, new Vector2(x, -0.1f), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HingeJoint2D), typeof(DistanceJoint2D));
			var elbow = fore.GetComponent<HingeJoint2D>();
			elbow.connectedBody = upper.GetComponent<Rigidbody2D>();
			// The knuckle is a child of the forearm, so its (0, -0.4) is relative to the forearm.
			var fist = Child(side + "Knuckle", fore, new Vector2(0f, -0.4f), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D), typeof(PhotonView));
			fist.GetComponent<HingeJoint2D>().connectedBody = fore.GetComponent<Rigidbody2D>();
			fist.GetComponent<CircleCollider2D>().radius = 0.2f;
			var knuckle = fist.AddComponent<Knuckle>();
			knuckle.punchCollider = fist.GetComponent<CircleCollider2D>();
			// Every knuckle gets PoisonEffect as its buff effect.
			knuckle.buffEffect = Get("PoisonEffect");
			return new MeleeHand { shoulder = shoulder, elbow = elbow, knuckle = fist.GetComponent<Rigidbody2D>(), punchCon = knuckle };
		}

		static (Rigidbody2D rb, Transform transform, HingeJoint2D knee, SpringJoint2D spring) LegPart(string name, GameObject root, float x, Rigidbody2D chest)
		{
			// Each leg has both a hinge and a spring to the chest. The tuple hands the caller what
			// it wires into Leg, kneeJoints and legsSJ.
			var leg = Child(name, root, new Vector2(x, -1.2f), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HingeJoint2D), typeof(SpringJoint2D), typeof(ChildCollision));
			leg.GetComponent<HingeJoint2D>().connectedBody = chest;
			leg.GetComponent<SpringJoint2D>().connectedBody = chest;
			return (leg.GetComponent<Rigidbody2D>(), leg.transform, leg.GetComponent<HingeJoint2D>(), leg.GetComponent<SpringJoint2D>());
		}

		/// <summary>Harley's hammer, off until her special throws it (GunPosition.HarleyHit).</summary>
		static GameObject Hammer(GameObject root, GunPosition gp)
		{
			// Starts 3 above the chest, as a direct child of the root.
			var go = Child("HarleyHammer", root, new Vector2(0f, 3f), typeof(Rigidbody2D), typeof(CircleCollider2D));
			// The hammer's impact does 20 damage and carries the same WeaponType value as the
			// MachineGun's.
			go.AddComponent<CollisionEffectsController>().effectsList = Impact("HammerImpact", 20f, DamagebleType.Gun, WeaponType.机枪);
			var hammer = go.AddComponent<HarleyHammer>();
			hammer.rb = go.GetComponent<Rigidbody2D>();
			hammer.gp = gp;
			hammer.forcePoint = go.transform;
			hammer.force = 5f;
			hammer.hitDelay = 0.2f;
			hammer.timeToAddForce = 0.5f;
			// Inactive at build, so bodyRB and the physics leave it out until it is switched on.
			go.SetActive(false);
			return go;
		}
	}
}
