// The pickups a fighter takes on touch: the four shields, the jetpack and the amoeba boosts, the anti-gravity
// field and the first aid kit, with their BoostData settings (Assets/Resources/BoostData.json).
using Ragdoll.Boosts;
using Ragdoll.Upgrades;
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		internal static readonly string[] PickupNames = { "BasicShield", "MirrorShield", "LightningShield", "SpinesShield", "JetBoost", "AmoebaBoost", "AntiGravity", "FirstAid" };

		static void Pickups()
		{
			var data = Build.Asset<BoostData>("BoostData");
			Resources.AddPrefab("JetPackSprite", go => go.AddComponent<RectTransform>());
			Resources.AddPrefab("SuperAmoeba", go =>
			{
				var ameba = go.AddComponent<SuperAmeba>();
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.GetComponent<Rigidbody2D>().gravityScale = 0f;
				Build.Set(ameba, "main", Particles(Child("Main", go, Vector2.zero), 1f, loop: true));
				Build.Set(ameba, "exp", Particles(Child("Explosion", go, Vector2.zero), 0.3f, playOnAwake: false));
				Build.Set(ameba, "mask", (LayerMask)768);
				ameba.explosionTime = 0.3f;
				ameba.explosionCol = Child("Blast", go, Vector2.zero).AddComponent<CircleCollider2D>();
				ameba.explosionCol.isTrigger = true;
				ameba.explosionCol.radius = 3f;
				ameba.useDebug = false;
				Validate(go);
			});
			var props = Asset<BoostsPropertyes>("BoostsPropertyes");
			props.JetSpritePrefab = Get<RectTransform>("JetPackSprite");
			props.amoeba = Get<SuperAmeba>("SuperAmoeba");

			for (int i = 0; i < 4; i++)
			{
				var type = (ShieldType)i;
				Pickup(PickupNames[i], go =>
				{
					var shield = go.AddComponent<Shield>();
					shield.type = type;
					Build.Set(shield, "boostData", data);
				});
			}
			Pickup("JetBoost", go => Boost(go, BoostType.Jet, data, props));
			Pickup("AmoebaBoost", go => Boost(go, BoostType.Ameba, data, props));
			Pickup("FirstAid", go =>
			{
				var aid = go.AddComponent<FirstAid>();
				aid.type = BonusType.急救包;
				aid.bdata = data;
			});
			Resources.AddPrefab("AntiGravity", go =>
			{
				go.layer = LayerMask.NameToLayer("Pickup");
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				go.AddComponent<Rigidbody2D>();
				go.AddComponent<BoxCollider2D>();
				Particles(Child("Field", go, Vector2.zero), 1f, loop: true, playOnAwake: false);
				var field = go.AddComponent<AntiGrav>();
				Build.Set(field, "data", data);
				Validate(go);
			});
		}

		/// <summary>A pickup taken by a fighter that touches its trigger.</summary>
		static void Pickup(string name, System.Action<GameObject> parts)
		{
			Resources.AddPrefab(name, go =>
			{
				go.layer = LayerMask.NameToLayer("Pickup");
				go.AddComponent<SpriteRenderer>().sprite = Build.Blank<Sprite>();
				var trigger = go.AddComponent<CircleCollider2D>();
				trigger.isTrigger = true;
				trigger.radius = 0.7f;
				parts(go);
			});
		}

		static void Boost(GameObject go, BoostType type, BoostData data, BoostsPropertyes props)
		{
			var boost = go.AddComponent<Ragdoll.Boosts.Boost>();
			Build.Set(boost, "type", type);
			Build.Set(boost, "upgradableData", data);
			Build.Set(boost, "propertyes", props);
			Validate(go);
		}
	}
}
