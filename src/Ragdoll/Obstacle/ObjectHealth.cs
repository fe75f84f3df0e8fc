/*
 * Health for destructible props. Awake records the starting health and makes sure bodyRB holds at
 * least this object's own Rigidbody2D. OnEnable restores the normal sprite and that health, so a
 * reused object starts fresh. TakeDamage switches to the crack sprite below a threshold, and on
 * the first drop to zero or below calls Death. Death runs DeathCustom, whose default plays a sound
 * and effect and deactivates the object, and opens recorded path nodes. A statistic is counted
 * when the local player caused the kill.
 */
using System.Collections.Generic;
using ArtificialIntelligence.Path;
using UnityEngine;
using Photon.Pun;
using Ragdoll.Settings;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using Person;

namespace Ragdoll.Obstacle
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Rigidbody2D))]
    class ObjectHealth : Health
    {
        [SerializeField]
        private ObjectType type; //This is type for Object damage sound
        [SerializeField]
        private Sprite normalSprite;
        [SerializeField]
        private Sprite crackSprite;
        /// <summary>
        /// A percentage of the starting health, from 0 to 100.
        /// </summary>
        [SerializeField]
        private float percentToCrack;
        private SpriteRenderer rend;
        private float startingHealth;

        [Space(5)]
        [SerializeField]
        private bool isCustom;

        private void Awake()
        {
            // Overrides run before photonView, the renderer and the starting health are set, so
            // they must not rely on those.
            AwakeVirtual();

            photonView = PhotonView.Get(this);
            rend = GetComponent<SpriteRenderer>();
            // Captured once, so every OnEnable resets to this same value.
            startingHealth = GetHealth(); // Saving the starting health.
            // Safety last (Ragdoll is needed)
            if (bodyRB.Length < 1)
            {
                bodyRB = new Rigidbody2D[1];
                bodyRB[0] = GetComponent<Rigidbody2D>();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (StaticSettings.IsThisGameThisBot)
            {
                // Only custom objects in bot games record node triggers; colliders on layer 17
                // that carry a NodeTrigger are stored once each.
                if (isCustom)
                {
                    if (other.gameObject.layer == 17)
                    {
                        NodeTrigger trigger = other.gameObject.GetComponent<NodeTrigger>();
                        if (trigger != null)
                        {
                            if (!triggers.Exists(a => a == trigger))
                            {
                                triggers.Add(trigger);
                            }
                        }
                    }
                }
            }
        }

        public virtual void AwakeVirtual()
        {

        }

        private void OnEnable()
        {
            if (normalSprite != null)
            {
                rend.sprite = normalSprite;
            }

            // OnEnable follows Awake on the first enable, so startingHealth is already set.
            SetHealth(startingHealth);
        }

        public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            base.TakeDamage(damageTaken, col, deathForce);

            // Changes the status of object health if the health is low.
            if (crackSprite != null && GetHealth() <= (startingHealth * percentToCrack) / 100 && rend.sprite != crackSprite)
                rend.sprite = crackSprite; // Change the sprite to broken, the player can see that this object is close to death.
            // The alive flag makes Death run only once, even if more damage arrives afterwards.
            if (GetHealth() <= 0 && alive == true) // Checks if the health is 0 or less.
            {
                Death(); // Run the death function.
                alive = false;
                if (DamageFrom() == Player.LocalPlayerInstance.GetComponent<Target>())
                {
                    SetObjectDestroyStatistic();
                }
            }
        }

        [PunRPC]
        public override void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
            TakeDamage(damageTaken, null, deathForce);
        }

        private void SetObjectDestroyStatistic()
        {
            PlayFabStats.instance.IncrementLocalStat(StatName.destroyObstacle, 1, true);
        }

        private void Death()
        {
            DeathCustom();

            if (StaticSettings.IsThisGameThisBot)
            {
                if (isCustom)
                {
                    if (triggers != null && triggers.Count > 0)
                    {
                        // Marking these nodes walkable lets bot pathfinding route through the
                        // space the object blocked.
                        foreach (NodeTrigger trigger in triggers)
                        {
                            trigger.node.walkable = true;
                        }
                    }
                }
            }
        }

        internal void DeathObject()
        {
            // Sound
            if (type != ObjectType.other)
            {
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.objectDestroy);
            }
            else
            {
                AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.otherObjectDestroy);
            }

            // Effect
            if (deathEffect != null)
            {
                GGManager.Log("ObjectHealth DeathObject");

                if (!GGManager.isTest)
                {
                    GameObject effExplosion = ObjectPooler.instance.GetPooledObject(deathEffect.gameObject);
                    effExplosion.transform.position = transform.position;
                    effExplosion.SetActive(true);
                }
            }

            // The object is deactivated rather than destroyed, so OnEnable can restore it later.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The default death; BarrelHealth replaces it with a delayed explosion.
        /// </summary>
        public virtual void DeathCustom()
        {
            DeathObject();
        }

        /// <summary>
        /// Filled only by OnTriggerEnter2D for custom objects in bot games, and read in Death.
        /// </summary>
        private List<NodeTrigger> triggers = new List<NodeTrigger>();

        private enum ObjectType
        {
            glass,
            ice,
            other
        }
    }
}
