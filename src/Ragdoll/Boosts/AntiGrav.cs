/*
 * A pickup that, when a body touches it, turns from a solid object into an invisible trigger zone
 * for a limited time. OnCollisionEnter2D swaps the colliders and starts the Antigravity coroutine,
 * which freezes the pickup in place and sets isWorking. While isWorking is set, each rigidbody
 * entering the zone gets low gravity, a fixed mass and an upward impulse. The rigidbody's original
 * gravity scale and mass are stored in gravityHash and written back when it leaves or when the
 * timer ends. The pickup then deactivates itself.
 */
using ArtificialIntelligence.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ragdoll.Upgrades;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.Boosts
{
    class AntiGrav : MonoBehaviour
    {
        #region FIELDS

        #region VARIABLES

        [SerializeField]
        float radius = 15;
        [SerializeField]
        float mass = 50;
        [SerializeField]
        float impulseForce = 50;
        
        /// <summary>
        /// Keyed by rigidbody; holds its original gravityScale and mass so SetupBack can restore
        /// them. Because SetupRigidbody2DInZone checks ContainsKey first, Dictionary.Add never
        /// meets a duplicate key.
        /// </summary>
        Dictionary<Rigidbody2D, Pair<float, float>> gravityHash = new Dictionary<Rigidbody2D, Pair<float, float>>();

        #endregion

        #endregion

        #region CLASSES

        [SerializeField]
        BoostData data;

        [SerializeField]
        CircleCollider2D trigger;

        [SerializeField]
        Collider2D col;

        [SerializeField]
        Rigidbody2D rb;

        [SerializeField]
        SpriteRenderer sRenderer;

        [SerializeField]
        ParticleSystem effect;
        
        #endregion


        #region METHODS

        /// <summary>
        /// Editor-time wiring. It caches the components and keeps the trigger radius equal to the
        /// radius field. If the object has no CircleCollider2D, it adds one as a centred trigger.
        /// </summary>
        private void OnValidate()
        {
            trigger = gameObject.GetComponent<CircleCollider2D>();
            // The solid collider is looked up specifically as a BoxCollider2D.
            col = gameObject.GetComponent<BoxCollider2D>();
            rb = gameObject.GetComponent<Rigidbody2D>();
            sRenderer = gameObject.GetComponent<SpriteRenderer>();
            effect = gameObject.GetComponentInChildren<ParticleSystem>();
            
            if (trigger != null)
                trigger.radius = radius;

            if (trigger == null)
            {
                trigger = gameObject.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.usedByEffector = false;
                trigger.usedByComposite = false;
                trigger.radius = radius;
                trigger.offset = Vector2.zero;
            }
        }

        bool isWorking;

        /// <summary>
        /// Resets the pickup to its idle form: visible, solid collider on, zone trigger off, effect
        /// stopped, dynamic physics.
        /// </summary>
        void OnEnable()
        {
            sRenderer.enabled = true;
            trigger.enabled = false;
            col.enabled = true;
            effect.Stop();

            rb.isKinematic = false;
            rb.useFullKinematicContacts = false;
        }

        void OnDisable()
        {
            sRenderer.enabled = true;
            trigger.enabled = false;
            col.enabled = true;
            effect.Stop();

            rb.isKinematic = false;
            rb.useFullKinematicContacts = false;
        }

        /// <summary>
        /// The layer test is true only when the touched layer's bit is already set in
        /// bodyLayerMask. For example, layer 8 adds bit 256, so the OR leaves the mask unchanged
        /// only if bit 256 was already there.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D other)
        {
            if (other != null)
            {
                if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
                {
                    // Turns the pickup into the zone: the trigger on, sprite hidden, body
                    // kinematic so nothing pushes it, and the solid collider off.
                    trigger.enabled = true;
                    sRenderer.enabled = false;
                    rb.isKinematic = true;
                    rb.useFullKinematicContacts = true;
                    col.enabled = false;

                    StartCoroutine(Antigravity(other));

                    effect.Play();
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Bodies that enter before the coroutine sets isWorking are ignored. If the touched
            // object had no Target, the coroutine exits early and isWorking stays false, so the
            // zone captures nothing.
            if (isWorking && other != null && other.attachedRigidbody != null)
            {
                SetupRigidbody2DInZone(other.attachedRigidbody, other);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            // SetupBack ignores null and untracked rigidbodies, so any collider may exit here.
            SetupBack(other.attachedRigidbody);
        }


        /// <summary>
        /// Runs the zone's lifetime. It picks upgrade data by whether the toucher is the player,
        /// holds the pickup frozen, then restores every captured body and deactivates.
        /// </summary>
        IEnumerator Antigravity(Collision2D other)
        {
            Target target = other.gameObject.GetComponentInParent<Target>();
            if (target == null)
            {
                yield break;
            }
            WitcherBonusMultiplicator helper = new WitcherBonusMultiplicator();
            // HeraltBonus returns 1 on every path, so the multiplier leaves holdTime unchanged.
            // Its effect is the health and shield side effect on a Witcher.
            float witcherBonus = helper.HeraltBonus(other.gameObject.GetComponentInParent<HealthSystem.Health>());

            BonusUpgradeData bonusData;
            if (target.type == TargetType.Player)
            {
                bonusData = UpgradesData.Instance.GetUpgradeData(BonusType.反重力, true);
            }
            else
            {
                bonusData = UpgradesData.Instance.GetUpgradeData(BonusType.反重力, false);
            }

            // Example: antigravityWorkTime 5 times 1 plus an upgrade Time of 1 gives 6 seconds. At
            // a fixedDeltaTime of 0.02 that is 300 physics steps.
            float holdTime = data.antigravityWorkTime * witcherBonus + bonusData.Time;

            isWorking = true;

            for (float i = holdTime; i > 0; i -= Time.fixedDeltaTime)
            {
                // Velocity is zeroed and the body kept kinematic on every fixed step, so the
                // pickup stays where it was hit for the whole hold.
                rb.velocity = Vector2.zero;
                rb.bodyType = RigidbodyType2D.Kinematic;
                yield return new WaitForFixedUpdate();
            }

            rb.bodyType = RigidbodyType2D.Dynamic;
            yield return Time.fixedDeltaTime;

            // Switching the trigger off first stops new bodies from entering while the captured
            // ones are released.
            trigger.enabled = false;

            if (gravityHash != null && gravityHash.Count > 0)
            {
                // Counts indices downward because each SetupBack call removes the visited entry
                // from gravityHash, shrinking Count.
                for (int i = gravityHash.Count - 1; i >= 0; i--)
                {
                    SetupBack(gravityHash.ElementAt(i).Key);
                }
            }

            effect.Stop();

            isWorking = false;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Records the rigidbody's current gravity and mass before SetupRigidbody2DInZone
        /// overwrites them.
        /// </summary>
        void HashGravityes(Rigidbody2D rb2D)
        {
            gravityHash.Add(rb2D, Pair(rb2D.gravityScale, rb2D.mass));
        }

        Pair<float, float> Pair(float gravityScale, float mass)
        {
            return new Pair<float, float>(gravityScale, mass);
        }

        /// <summary>
        /// Order matters: notify the character, save the originals, then overwrite. Mass is set
        /// before the impulse, so with impulseForce 50 and mass 50 the body gains 1 unit per second
        /// of upward velocity.
        /// </summary>
        void SetupRigidbody2DInZone(Rigidbody2D rb2D, Collider2D other)
        {
            if (rb2D == null || other == null)
            {
                return;
            }

            if (gravityHash.ContainsKey(rb2D))
            {
                return;
            }

            ActivateCharacterOnEnter(other);

            HashGravityes(rb2D);

            rb2D.gravityScale = data.gravity;
            rb2D.mass = mass;
            rb2D.AddForce(Vector2.up * impulseForce, ForceMode2D.Impulse);
        }


        /// <summary>
        /// Finds the Target by searching upward when the collider has a parent, or on the
        /// collider's own object otherwise. It then tells the bot or the player that the gravity
        /// effect started; any type other than Bot is treated as the player.
        /// </summary>
        void ActivateCharacterOnEnter(Collider2D other)
        {
            if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
            {
                Target target = null;

                if (other.gameObject.transform.parent != null)
                {
                    target = other.gameObject.GetComponentInParent<Target>();
                }
                else
                {
                    target = other.gameObject.GetComponent<Target>();
                }

                if (target != null)
                {
                    if (target.type == TargetType.Bot)
                    {
                        target.bot.GravityPack();
                    }
                    else
                    {
                        target.player.GravityPack();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of ActivateCharacterOnEnter. It takes the rigidbody's object and sends
        /// GravityPackEnd instead.
        /// </summary>
        void DeactivateCharacterOnExit(Rigidbody2D other)
        {
            if(GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
            {
                Target target = null;

                if (other.gameObject.transform.parent != null)
                {
                    target = other.gameObject.GetComponentInParent<Target>();
                }
                else
                {
                    target = other.gameObject.GetComponent<Target>();
                }

                if (target != null)
                {
                    if (target.type == TargetType.Bot)
                    {
                        target.bot.GravityPackEnd();
                    }
                    else
                    {
                        target.player.GravityPackEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Restores the stored gravity and mass, drops the entry so the body can be captured again,
        /// and then ends the character's gravity state.
        /// </summary>
        void SetupBack(Rigidbody2D rb2D)
        {
            if (rb2D != null && gravityHash != null && gravityHash.Count > 0 && gravityHash.ContainsKey(rb2D))
            {
                rb2D.gravityScale = gravityHash[rb2D].Gravity;
                rb2D.mass = gravityHash[rb2D].Mass;

                gravityHash.Remove(rb2D);

                DeactivateCharacterOnExit(rb2D);
            }
        }

        #endregion
    }
}
