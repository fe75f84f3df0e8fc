/*
 * Keeps a ragdoll's hit points and decides how much of each hit actually lands. Both TakeDamage
 * and the TakeDamageNetwork RPC pass into TakeDamageBase. There, the specials component may first
 * reduce or cancel the hit, an active shield takes its share, the rest comes off health, and
 * "updateHealthManager" is broadcast with the current Target. SetShield stores the shield object
 * and the shield stats that later hits draw on. AddHealth heals up to startHealth, and SetPoison
 * starts a timed coroutine that damages the owning Player or Bot. The pl, bot, specials,
 * photonView and startHealth fields are not assigned in this class.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Ragdoll.Targets;
using Person;
using ArtificialIntelligence;
using Ragdoll.Boosts;
using Ragdoll.Upgrades;
using Photon.Pun;
using UnityEngine.SceneManagement;

namespace Ragdoll.HealthSystem
{
    class Health : MonoBehaviour, IDamageable
    {
        /// <summary>
        /// Current hit points; TakeDamageBase subtracts from it and can take it below zero, while
        /// AddHealth caps it at startHealth.
        /// </summary>
        public float health = 100.0f;
        public GameObject deathEffect;
        public Sprite UIImage;

        /// <summary>
        /// Filled by OnValidate; LightningShield sends an index into this array along with
        /// networked hits.
        /// </summary>
        public Rigidbody2D[] bodyRB;

        public Target current;

        internal bool alive = true;

        /// <summary>
        /// Damage left after specials and shield reductions on the latest hit; it is recorded even
        /// when the tutorial rule then skips applying it.
        /// </summary>
        internal float lastDamage;

        /// <summary>
        /// Remaining shield points; absorption only happens while this is above zero.
        /// </summary>
        internal float shieldHealth;

        internal float startHealth;

        internal PhotonView photonView;

        /// <summary>
        /// Share of each hit, in percent, charged to shieldHealth instead of health; set together
        /// with shieldHealth in SetupShield.
        /// </summary>
        private float shieldAbsorbPercent;

        internal Player pl;

        internal Bot bot;

        internal SpecialsCon specials;

        internal GameObject poisonEffect;

        public virtual void OnValidate()
        {
            current = gameObject.GetComponent<Target>();
            // The && binds tighter than ||, so the filter keeps bodies on direct children
            // (IsChildOf plus parent == this) or on this transform itself; bodies on grandchildren
            // are left out.
            bodyRB = transform.GetComponentsInChildren<Rigidbody2D>().Where(a => a.transform.IsChildOf(this.transform) && a.transform.parent == this.transform || a.transform == transform).ToArray();
        }

        /// <summary>
        /// Order is specials, shield, tutorial guard, health, then follow-up specials and the
        /// broadcast. Every early return inside the first specials block leaves health, lastDamage
        /// and the broadcast untouched.
        /// </summary>
        private void TakeDamageBase(float damageTaken)
        {
            if (specials != null)
            {
                // AquaMan can rewrite damageTaken through its out parameter, so every step below
                // uses the adjusted amount.
                specials.AquaMan(damageTaken, out damageTaken);
                // An enabled witcherShield collider or an ongoing Rick teleport cancels the hit
                // completely.
                if (specials.witcherShield != null && specials.witcherShield.col.enabled)
                {
                    return;
                }
                if (specials.isRickTeleporting)
                {
                    return;
                }

                // A live wwShield is used up by this single hit: it is disabled, cleared, and the
                // whole hit is dropped. Without one, WonderWomanShield is called and the damage
                // goes on.
                if (specials.wwShield != null && specials.wwShield.col.enabled)
                {
                    specials.wwShield.DisableShield();
                    specials.wwShield = null;
                    return;
                }
                specials.WonderWomanShield();
            }
            
            // shieldHealth is charged first with the unreduced damage, then damage is cut by the
            // same amount; swapping the two lines would charge the shield less. Example: shield
            // 50, absorb 40, hit 30 gives 50 - 12 = 38 shield and 30 - 12 = 18 damage. The hit
            // that empties the shield still has its full share absorbed, so at shield 5 the same
            // hit leaves -7 shield and 18 damage.
            if (shieldHealth > 0.0f)
            {
                shieldHealth -= damageTaken * shieldAbsorbPercent / 100.0f;
                damageTaken -= damageTaken * shieldAbsorbPercent / 100.0f;

                // Plays the hit effect while shield points remain, or the end effect once this hit
                // took them to zero or below.
                if (shieldHealth > 0.0f)
                {
                    PlayShieldHit();
                }
                else
                {
                    PlayShieldEnd();
                }
            }

            lastDamage = damageTaken;
            // In the Tutorial_3.1 scene, a hit that would leave a player-type Target below 1 is
            // neither applied nor shown. A player at 5 takes a hit of 4 (down to 1) but ignores a
            // hit of 4.5. Other targets take such hits as usual.
            if (SceneManager.GetActiveScene().name == "Tutorial_3.1" && health - damageTaken < 1)
            {
                var target = current;
                if (target != null && target.type == TargetType.Player)
                {
                    
                }
                else
                {
                    ShowDamageEffect(damageTaken);
                    health -= damageTaken;
                }
            }
            else
            {
                // The number is shown before subtracting, so ShowDamageEffect compares against the
                // health held before this hit.
                ShowDamageEffect(damageTaken);
                health -= damageTaken;
            }

            if (specials != null)
            {
                
                // RickTeleport is called once health is 20 or less and rickTeleported is false;
                // AddHealth clears that flag after healing above 20.
                if (health <= 20 && specials.rickTeleported == false)
                {
                    specials.RickTeleport();
                }

                // The Aquaman shield is set only when none exists and health has dropped to the
                // configured healthToEnable threshold or below.
                if (specials.specialType == SpecialType.Aquaman && specials.aquaShield == null && health <= GlobalController.instance.gameSettings.specials.healthToEnable)
                {
                    specials.SetAquaManShield();
                }
            }
            // On death, a Deadpool special cancels any pending DeadpoolHeal invoke.
            if (health <= 0 && specials != null && specials.specialType == SpecialType.Deadpool)
            {
                specials.CancelInvoke("DeadpoolHeal");
            }
            if (current != null)
            {
                // Sent only when a Target is attached, and skipped by the early returns above.
                Messenger<Target>.Broadcast("updateHealthManager", current);
            }
        }

        public virtual void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            TakeDamageBase(damageTaken);
            
        }

        /// <summary>
        /// Runs on each client the RPC reaches, so each copy subtracts the amount locally; the hit
        /// point, normal, force and body index are not read in this base version.
        /// </summary>
        [PunRPC]
        public virtual void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
            TakeDamageBase(damageTaken);
        }

        protected void SetHealth(float amount)
        {
            health = amount;
        }

        /// <summary>
        /// The sound and heal number always use the full amount, and the clamp comes last. With
        /// startHealth 100, health 90 and a heal of 25, the number shows 25 and health ends at 100.
        /// The rickTeleported reset tests the unclamped value.
        /// </summary>
        internal void AddHealth(float amount)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.firstAidPickUp);
            float healthValue = amount;
            health += healthValue;
            HealEffect(Mathf.RoundToInt(healthValue));
            if (specials != null && health > 20 && specials.rickTeleported)
            {
                specials.rickTeleported = false;
            }
            if (health >= startHealth)
            {

                health = startHealth;
            }
        }

        /// <summary>
        /// Takes a heal effect from the object pool and parents it to this body so it moves with
        /// it. The shown number is set before the effect is activated.
        /// </summary>
        void HealEffect(int points)
        {
            GGManager.Log("Health HealEffect:" + points);
            GameObject gotHealEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.healEffect, new Vector3(), new Quaternion());
            gotHealEffect.transform.position = transform.position;
            gotHealEffect.transform.SetParent(transform);
            gotHealEffect.transform.rotation = transform.rotation;
            gotHealEffect.GetComponent<HealingNumbers>().SetNumbers(points);
            gotHealEffect.SetActive(true);
        }

        /// <summary>
        /// Only players and bots show numbers, and the shown value is capped at remaining health.
        /// At 10 health, a hit of 30 shows 10. A hit of 0 shows nothing, and so does a body already
        /// at 0 or below.
        /// </summary>
        void ShowDamageEffect(float damageTaken)
        {
            if (pl != null || bot != null)
            {
                if (health >= damageTaken && damageTaken != 0)
                {
                    DamageEffect(Mathf.RoundToInt(damageTaken));
                }
                else if (health < damageTaken && health > 0)
                {
                    DamageEffect(Mathf.RoundToInt(health));
                }
            }
        }

        void DamageEffect(int points)
        {
            GameObject damageEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.damageEffect, new Vector3(), new Quaternion());
            // Scattered up to 1.5 units around the body and left unparented with no rotation,
            // unlike the heal number.
            damageEffect.transform.position = transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * 1.5f;
            damageEffect.transform.rotation = Quaternion.identity;
            damageEffect.GetComponent<HealingNumbers>().SetNumbers(points);
            damageEffect.SetActive(true);
        }

        /// <summary>
        /// Shield component of the most recently picked shield object; used for hit and end effects
        /// and replaced on each SetShield.
        /// </summary>
        Shield hashedShield;

        internal void SetShield(BoostData data, ShieldUpgradeData upgradeData, GameObject shield, ShieldType type)
        {
            GGManager.Log("Health SetShield");
            // The water shield is switched off and the previous shield object is detached and
            // hidden before the new one is stored, so repeated pickups through this path do not
            // leave old shield objects active.
            DisableShields();
            if (hashedShield != null)
            {
                hashedShield.transform.parent = null;
                hashedShield.gameObject.SetActive(false);
            }

            hashedShield = shield.GetComponent<Shield>();

            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.shieldPickUp);

            SetupShield(data, upgradeData, type);
        }

        /// <summary>
        /// Each case adds upgradeData's Hp and Resistance to the matching BoostData entry. Example:
        /// hp 50 + Hp 20 gives shieldHealth 70, and absorb 40 + Resistance 10 gives 50 percent. Any
        /// other type leaves both values as they were.
        /// </summary>
        private void SetupShield(BoostData data, ShieldUpgradeData upgradeData, ShieldType type)
        {
            switch (type)
            {
                case ShieldType.An:
                    shieldHealth = data.BasicShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.BasicShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.BasicShield.workTime);
                    break;
                case ShieldType.反弹:
                    shieldHealth = data.MirrorShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.MirrorShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.MirrorShield.workTime);
                    break;
                case ShieldType.冲击:
                    shieldHealth = data.LightningShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.LightningShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.LightningShield.workTime);
                    break;
                case ShieldType.荆棘:
                    shieldHealth = data.SpinesShield.hp + upgradeData.Hp;
                    shieldAbsorbPercent = data.SpinesShield.absorb + upgradeData.Resistance;
                    hashedShield?.ActivateShield(data, upgradeData, this, data.SpinesShield.workTime);
                    break;
                default:
                    break;
            }
        }

        private void PlayShieldHit()
        {
            if (hashedShield != null)
            {
                // The effect is started only when it is not already playing, so rapid hits do not
                // restart it.
                if (!hashedShield.hitEffect.IsPlaying())
                {
                    GGManager.Log("Health PlayShieldHit");
                    hashedShield.PlayHit();
                }
            }
        }

        private void PlayShieldEnd()
        {
            if (hashedShield != null)
            {
                if (!hashedShield.endEffect.IsPlaying())
                {
                    GGManager.Log("Health PlayEnd");
                    hashedShield.PlayEnd();
                }
            }
        }

        /// <summary>
        /// Only the specials water shield is handled here; shieldHealth and hashedShield are left
        /// as they are.
        /// </summary>
        internal void DisableShields()
        {
            if (specials!= null)
            {
                specials.DisableWaterShield();
            }
        }

        internal void SetPoison(GameObject effect)
        {
            // A new poison starts only when none is running and a Target is attached; calls made
            // during a poison are ignored.
            if (poisonEffect == null && current != null)
            {
                poisonEffect = ObjectPooler.instance.GetPooledObject(effect, new Vector3(), new Quaternion());
                // Placed at the deathEffect object's position and parented here so it follows the
                // body.
                poisonEffect.transform.position = deathEffect.transform.position;
                poisonEffect.transform.SetParent(this.transform);
                poisonEffect.SetActive(true);
                StartCoroutine(_Poison());
            }
        }

        /// <summary>
        /// time advances by rate before each tick, so the first damage lands at once. The tick
        /// count is timeEnabled divided by rate, rounded up: timeEnabled 3 and rate 1 give ticks at
        /// 0, 1 and 2 seconds. Damage goes through the Bot's or Player's own TakeDamage, not
        /// straight to health.
        /// </summary>
        IEnumerator _Poison()
        {
            float time = 0.0f;
            while (time < GlobalController.instance.gameSettings.specials.timeEnabled)
            {
                time += GlobalController.instance.gameSettings.specials.rate;
                if(current.type == TargetType.Bot)
                {
                    bot.TakeDamage(GlobalController.instance.gameSettings.specials.damage, null, 0.0f);
                }
                else
                {
                    pl.TakeDamage(GlobalController.instance.gameSettings.specials.damage, null, 0.0f);
                }
                yield return new WaitForSeconds(GlobalController.instance.gameSettings.specials.rate);
            }
            // Clearing the reference lets SetPoison start another poison.
            poisonEffect = null;
        }

        protected float GetHealth()
        {
            return health;
        }

        protected float GetLastDamage()
        {
            return lastDamage;
        }

        public virtual Target CurrentHealthUser()
        {
            if (current != null)
            {
                return current;
            }
            return null;
        }

        public Rigidbody2D[] BodyRB()
        {
            return bodyRB;
        }

        /// <summary>
        /// Picks the chest body from the Player's or Bot's balance by the Target's type; any type
        /// other than Player reads bot.
        /// </summary>
        public Rigidbody2D ChestRb()
        {
            if (current != null)
            {
                if (current.type == TargetType.Player)
                {
                    return pl.iBalance.chestRb;
                }
                else
                {
                    return bot.iBalance.chestRb;
                }
            }
            return null;
        }

        public bool Alive()
        {
            return alive;
        }

        public PhotonView ThisPhotonView()
        {
            return photonView;
        }

        /// <summary>
        /// Target last stored by SetDamageFrom; nothing else in this class changes it.
        /// </summary>
        Target damageFrom;

        public Target DamageFrom()
        {
            return damageFrom;
        }

        public void SetDamageFrom(Target tg)
        {
            damageFrom = tg;
        }
    }
}
