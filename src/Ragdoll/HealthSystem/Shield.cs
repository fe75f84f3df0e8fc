/*
 * A base shield. ActivateShield stores the host Health, shows the shield and starts a countdown of
 * workTime scaled by a bonus multiplier, in fixed steps. When the countdown ends, the host's
 * shieldHealth is set to zero and the end effect plays. The Play methods log a message and play
 * the matching effect player. Subclasses override ActivateShield to read their own data and then
 * call this base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using SOLID.Effects;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;

namespace Ragdoll.HealthSystem
{
    public class Shield : MonoBehaviour
    {
        [SerializeField]
        private GameObject mainEffect;
        [SerializeField]
        internal EffectPlayer hitEffect;
        [SerializeField]
        internal EffectPlayer attackEffect;
        [SerializeField]
        internal EffectPlayer endEffect;
        [SerializeField]
        internal EffectPlayer charHit;

        internal Health hostHealth;

        /// <summary>
        /// Stopping coroutines here means a shield disabled early never reaches the step that
        /// zeroes shieldHealth.
        /// </summary>
        public virtual void OnDisable()
        {
            StopAllCoroutines();
        }

        public void PlayHit()
        {
            GGManager.Log("Shield PlayHit");
            hitEffect.PlayEffect();
        }

        public void PlayCharHit()
        {
            GGManager.Log("Shield PlayCharHit");
            charHit.PlayEffect();
        }

        public void PlayEnd()
        {
            GGManager.Log("Shield PlayEnd");
            endEffect.PlayEnd(gameObject);
        }

        public void PlayAttack()
        {
            GGManager.Log("Shield PlayAttack");
            attackEffect.PlayEffect();
        }

        /// <summary>
        /// The base ignores data and upgradeData; only subclasses read them.
        /// </summary>
        internal virtual void ActivateShield(BoostData data, ShieldUpgradeData upgradeData, Health health, float workTime)
        {
            hostHealth = health;

            gameObject.SetActive(true);

            StartCoroutine(Work(workTime, health));
        }

        private IEnumerator Work(float workTime, Health health)
        {
            float percent = new WitcherBonusMultiplicator().HeraltBonus(health);

            // For example, a workTime of 10 with a multiplier of 1.5 gives 15 seconds.
            float timer = workTime * percent;

            float localTimer = timer;

            while (true)
            {
                // The wait comes before the decrement, so the first tick happens one fixed step
                // after activation.
                yield return new WaitForFixedUpdate();

                localTimer -= Time.fixedDeltaTime;

                if (localTimer <= 0)
                {
                    health.shieldHealth = 0f;
                    // The end effect's object is activated first if needed, so that PlayEnd has an
                    // active object to play on.
                    if (endEffect.gameObject.activeInHierarchy)
                    {
                        PlayEnd();
                    }
                    else
                    {
                        endEffect.gameObject.SetActive(true);
                        PlayEnd();
                    }
                    break;
                }
            }
        }
    }
}
