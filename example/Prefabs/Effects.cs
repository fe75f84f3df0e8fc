// The pooled effects: damage and heal numbers, impacts, punches, shells, the shields that pickups put on a
// fighter, and the heroes' specials (Wonder Woman's and the Witcher's shields, Aquaman's water shield, Rick's
// portal, Harley's hammer hits, Poison Ivy's poison).
using Ragdoll.HealthSystem;
using SOLID.Effects;
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		/// <summary>Every pooled effect, for the level's ObjectPooler.</summary>
		internal static readonly string[] PooledEffects =
		{
			"HealNumbers", "DamageNumbers", "PunchEffect", "WallImpact", "BodyImpact", "Shell", "PoisonEffect",
			"BasicShieldEffect", "LightningShieldEffect", "MirrorShieldEffect", "SpinesShieldEffect",
			"HarleyHit", "HarleyGround", "WonderShield", "WitcherShield", "AquaShieldHit", "AquaShield", "RickTeleport", "RickPortal",
		};

		static void Effects()
		{
			Numbers("HealNumbers");
			Numbers("DamageNumbers");
			foreach (var name in new[] { "PunchEffect", "WallImpact", "BodyImpact", "Shell", "HarleyHit", "HarleyGround", "AquaShieldHit", "RickPortal" })
				Effect(name);
			Effect("PoisonEffect", 5f);
			Effect("RickTeleport", 2f);
			Effect("WinAura", 2f);
			Effect("LoseAura", 2f);
			Resources.AddPrefab("AchievementIconHolder", go => go.AddComponent<RectTransform>());
			Resources.AddPrefab("AchievementIcon", go =>
			{
				go.AddComponent<SLayout>();
				go.AddComponent<Animator>();
				var icon = go.AddComponent<AchievementIcon>();
				icon.images = new[] { Build.Image("IconImage", go.transform) };
				icon.text = Build.Text("AchievementName", go.transform);
			});
			Resources.AddPrefab("Packs", Packs);
			Resources.AddPrefab("AquaShield", go => Particles(go, 1f, ParticleSystemStopAction.Disable, true));
			Resources.AddPrefab("WonderShield", go =>
			{
				go.layer = LayerMask.NameToLayer("Shield");
				go.AddComponent<CircleCollider2D>().radius = 1.5f;
				Particles(go, 1f, ParticleSystemStopAction.Disable, true);
				go.AddComponent<WonderShield>().hitsToDisable = 3;
			});
			Resources.AddPrefab("WitcherShield", go =>
			{
				go.layer = LayerMask.NameToLayer("Shield");
				go.AddComponent<CircleCollider2D>().radius = 1.5f;
				Particles(go, 1f, ParticleSystemStopAction.Disable, true);
				go.AddComponent<WitcherShield>().hitPS = Particles(Child("Hit", go, Vector2.zero), 0.3f, playOnAwake: false);
			});
			ShieldEffect<BasicShield>("BasicShieldEffect");
			ShieldEffect<LightningShield>("LightningShieldEffect", go =>
			{
				var trigger = go.AddComponent<CircleCollider2D>();
				trigger.isTrigger = true;
				trigger.radius = 2f;
				Build.Set(go.GetComponent<LightningShield>(), "attackOffsetHolder", Child("AttackOffset", go, Vector2.zero));
			});
			ShieldEffect<MirrorShield>("MirrorShieldEffect", go =>
			{
				go.tag = "mirrorShield";
				go.AddComponent<CircleCollider2D>().radius = 1.5f;
				go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic; // MirrorShield takes it while still in the pool
			});
			ShieldEffect<SpinesShield>("SpinesShieldEffect", go => go.AddComponent<CapsuleCollider2D>().isTrigger = true);
		}

		/// <summary>The starter and master pack offers the results may open (ResultsHandler.Packs).</summary>
		static void Packs(GameObject go)
		{
			go.AddComponent<RectTransform>();
			go.AddComponent<Canvas>();
			var packs = go.AddComponent<PackTransition>();
			Pack Offer(string name, PackType type)
			{
				var pack = Build.Go(name, go.transform, typeof(RectTransform)).AddComponent<Pack>();
				pack.type = type;
				pack.banner = Build.Go(name + "Banner", pack.transform, typeof(RectTransform));
				Build.Button("Close" + name, pack.banner.transform, pack.Close);
				pack.banner.SetActive(false);
				return pack;
			}
			packs.starter = Offer("StarterPack", PackType.Starter);
			packs.master = Offer("MasterPack", PackType.Master);
			packs.starterButton = Build.Button("StarterPackButton", go.transform);
			packs.masterButton = Build.Button("MasterPackButton", go.transform);
			packs.starterButton.gameObject.SetActive(false);
			packs.masterButton.gameObject.SetActive(false);
		}

		/// <summary>Two digits, each a particle system showing a frame of the digit sheet.</summary>
		static void Numbers(string name)
		{
			Resources.AddPrefab(name, go =>
			{
				Particles(go, 1f, ParticleSystemStopAction.Disable);
				var numbers = go.AddComponent<HealingNumbers>();
				numbers.left = Particles(Child("Left", go, new Vector2(-0.2f, 0f)));
				numbers.right = Particles(Child("Right", go, new Vector2(0.2f, 0f)));
			});
		}

		/// <summary>A shield a pickup puts on a fighter (LevelSettings.shieldEffects): its effects for a hit, an
		/// attack, the end and a hit on another fighter.</summary>
		static void ShieldEffect<T>(string name, System.Action<GameObject> more = null) where T : Ragdoll.HealthSystem.Shield
		{
			Resources.AddPrefab(name, go =>
			{
				go.layer = LayerMask.NameToLayer("Shield");
				var shield = go.AddComponent<T>();
				more?.Invoke(go);
				Build.Set(shield, "mainEffect", go);
				shield.hitEffect = EffectOf("Hit", go);
				shield.attackEffect = EffectOf("Attack", go);
				shield.endEffect = EffectOf("End", go);
				shield.charHit = EffectOf("CharHit", go);
				Validate(go);
			});
		}

		static EffectPlayer EffectOf(string name, GameObject parent)
		{
			var player = Child(name, parent, Vector2.zero).AddComponent<EffectPlayer>();
			player.effect = Particles(Child("Particles", player.gameObject, Vector2.zero), 0.5f);
			return player;
		}
	}
}
