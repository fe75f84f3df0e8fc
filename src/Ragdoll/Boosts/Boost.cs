/*
 * A pickup that reacts to colliders entering its circle trigger. Walkable-layer or same-layer
 * colliders only raise EventManager.OnSpawnBoost. A body-layer collider makes it look for a Player
 * or a Bot in that collider's hierarchy. When one is found, it raises OnRisedBoost, applies the
 * jet or amoeba effect that matches its type, and deactivates itself. Awake swaps the serialized
 * data for the copy returned by BoostDataHolder.InitializeData, so the effect numbers come from
 * that copy.
 */
using ArtificialIntelligence;
using Ragdoll.Settings;
using UnityEngine;
using ArtificialIntelligence.Events;
using Person;

namespace Ragdoll.Boosts
{
    class Boost : MonoBehaviour
    {
        [SerializeField]
        private BoostType type; //stun, jet

        /// <summary>
        /// Data which can be upgradable
        /// </summary>
        [SerializeField]
        private BoostData upgradableData;

        [SerializeField]
        private BoostsPropertyes propertyes;

        [SerializeField]
        private CircleCollider2D trigger;

        /// <summary>
        /// Holds the jet sprite instance made by SetSprite. BoostCounter gets the instance's
        /// GameObject to destroy when the jet ends, and OnDisable drops this reference.
        /// </summary>
        private RectTransform hashedRectTransform;

        /// <summary>
        /// Only set while an amoeba activation runs; it is reset to null straight afterwards.
        /// </summary>
        private SuperAmeba hashedAmeba;

        /// <summary>
        /// Runs in the editor and fills the trigger from a CircleCollider2D on the same object.
        /// </summary>
        private void OnValidate()
        {
            trigger = GetComponent<CircleCollider2D>();
        }

        /// <summary>
        /// Every Boost passes its own asset here, but once the save file exists all of them get the
        /// values loaded from that one file.
        /// </summary>
        private void Awake()
        {
            //Init data where every unnulled boosts data with properties must initialized here
            upgradableData = BoostDataHolder.InitializeData(upgradableData);
        }

        private void OnEnable()
        {
            // EnterToTrigger turns the trigger off, so a pooled boost needs it turned back on each
            // time it is enabled.
            trigger.enabled = true;
        }

        private void OnDisable()
        {
            hashedRectTransform = null;
            trigger.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // The mask test holds when OR-ing in the collider's layer bit leaves the mask
            // unchanged. For example, a walkable mask of 8 and a collider on layer 3 gives 8 | 8
            // == 8, so the test is true.
            bool isWalkableLayerMask = GlobalController.instance.gameSettings.layerMask.walkableLayer == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer));
            bool isTheSameLayer = gameObject.layer == other.gameObject.layer;

            if (isWalkableLayerMask || isTheSameLayer)
            {
                // This check is separate from the body check below, so one collider can both
                // report a spawn overlap and pick up the boost.
                EventManager.OnSpawnBoost(this);
            }

            bool isBodyRB = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));
            
            if (isBodyRB)
            {
                EnterToTrigger(other);
            }
        }

        private void EnterToTrigger(Collider2D other)
        {
            // The trigger is turned off before the owner lookup. If neither a Player nor a Bot is
            // found, the boost stays active but ignores further entries until it is enabled again.
            trigger.enabled = false;
            Player p = null;
            // Parented colliders, such as ragdoll limbs, search upwards; a root collider is
            // checked only on itself.
            if (other.gameObject.transform.parent != null)
            {
                p = other.gameObject.GetComponentInParent<Player>();
            }
            else
            {
                p = other.gameObject.GetComponent<Player>();
            }

            if (p != null)
            {
                // Both activations are called, but each one returns early unless the type matches,
                // so only one effect applies.
                EventManager.OnRisedBoost(this, p.current);
                PlayerJetActivation(p);
                PlayerAmeobaActivation(p);

                //Work with statistics
                if (Photon.Pun.PhotonNetwork.IsConnected)
                {
                    if (p.photonView.IsMine)
                    {
                        PlayFabStats.instance?.IncrementLocalStat(StatName.takeBonus, 1);
                    }
                }
                else
                {
                    PlayFabStats.instance?.IncrementLocalStat(StatName.takeBonus, 1);
                }

                // SetActive(false) triggers OnDisable, which clears the sprite reference.
                // BoostCounter was already given that GameObject above.
                gameObject.SetActive(false);
            }
            else
            {
                // Bots get the same effects as players, but no statistics are recorded for them.
                ArtificialIntelligence.Bot b = null;
                if (other.gameObject.transform.parent != null)
                {
                    b = other.gameObject.GetComponentInParent<Bot>();
                }
                else
                {
                    b = other.gameObject.GetComponent<Bot>();
                }

                if (b != null)
                {
                    EventManager.OnRisedBoost(this, b.current);
                    BotJetActivation(b);
                    BotAmeobaActivation(b);
                    gameObject.SetActive(false);
                }
            }
        }

        private void SetSprite(Rigidbody2D chest)
        {
            if (chest == null)
                return;

            // The local position, scale and rotation are set after parenting, so they are relative
            // to the chest rigidbody.
            hashedRectTransform = Instantiate(propertyes.JetSpritePrefab);
            hashedRectTransform.SetParent(chest.transform);
            hashedRectTransform.localPosition = propertyes.JetSpritePrefabLocalPosition;
            hashedRectTransform.localScale = propertyes.JetSpritePrefabScale;
            hashedRectTransform.localRotation = Quaternion.identity;
        }

        private void PlayerJetActivation(Player p)
        {
            if (type != BoostType.Jet)
                return;

            if (p.boostCounter == null)
            {
                p.boostCounter = p.gameObject.AddComponent<BoostCounter>();
            }

            SetSprite(p.ChestRB());

            // BoostCounter calls this once per fixed step for the whole duration.
            System.Action callBack = () => { p.DjetPack(); };
            // The duration is the base time times the bonus multiplier, plus the upgrade time. For
            // example, 15 * 1.2 + 5 gives 23 seconds. Players query the upgrade with true, bots
            // with false.
            float percent = new WitcherBonusMultiplicator().HeraltBonus(p);
            var upgrade = Ragdoll.Upgrades.UpgradesData.Instance.GetUpgradeData(Ragdoll.Upgrades.BonusType.喷气背包, true);
            // DjetPackEnd runs and the sprite is destroyed when the time runs out, or earlier if a
            // new jet pickup restarts the counter.
            p.boostCounter.CountBoost(callBack, upgradableData.jetWorkTime * percent + upgrade.Time, p.DjetPackEnd, hashedRectTransform.gameObject);
        }

        private void BotJetActivation(ArtificialIntelligence.Bot b)
        {
            if (type != BoostType.Jet)
                return;

            if (b.boostCounter == null)
            {
                b.boostCounter = b.gameObject.AddComponent<BoostCounter>();
            }

            SetSprite(b.ChestRB());

            System.Action callBack = () => { b.DjetPack(); };
            float percent = new WitcherBonusMultiplicator().HeraltBonus(b);
            var upgrade = Ragdoll.Upgrades.UpgradesData.Instance.GetUpgradeData(Ragdoll.Upgrades.BonusType.喷气背包, false);
            b.boostCounter.CountBoost(callBack, upgradableData.jetWorkTime * percent + upgrade.Time, b.DjetPackEnd, hashedRectTransform.gameObject);
        }

        private void PlayerAmeobaActivation(Player p)
        {
            if (type != BoostType.Ameba)
                return;

            // The pooled object is keyed by the amoeba prefab from the properties asset. The
            // amoeba shares this boost's data and starts at the pickup position.
            GameObject amoebaObject = ObjectPooler.instance.GetPooledObject(propertyes.amoeba.gameObject);
            hashedAmeba = amoebaObject.GetComponent<SuperAmeba>();
            hashedAmeba.data = this.upgradableData;
            hashedAmeba.transform.position = transform.position;
            float percent = new WitcherBonusMultiplicator().HeraltBonus(p);
            // Only the hunting time is scaled by the bonus; speed and hp are passed unchanged. For
            // example, 8 seconds * 1.5 gives 12 seconds.
            hashedAmeba.StartHunting(p.current, upgradableData.amebaSpeed, upgradableData.amebaWorkTime * percent, upgradableData.amebaHp);
            hashedAmeba = null;
        }

        private void BotAmeobaActivation(ArtificialIntelligence.Bot b)
        {
            if (type != BoostType.Ameba)
                return;

            GameObject amoebaObject = ObjectPooler.instance.GetPooledObject(propertyes.amoeba.gameObject);
            hashedAmeba = amoebaObject.GetComponent<SuperAmeba>();
            hashedAmeba.data = this.upgradableData;
            hashedAmeba.transform.position = transform.position;
            float percent = new WitcherBonusMultiplicator().HeraltBonus(b);
            hashedAmeba.StartHunting(b.current, upgradableData.amebaSpeed, upgradableData.amebaWorkTime * percent, upgradableData.amebaHp);
            hashedAmeba = null;
        }
    }
}
