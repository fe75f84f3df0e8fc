/*
 * A first-aid pickup that heals the first body to touch it while it is active. Contact with
 * walkable ground only raises a spawn event. Contact with a qualifying body marks the kit taken
 * and heals that body's Health, either directly offline or through an RPC sent by the client that
 * owns that Health. The taken flag allows one heal per activation and is cleared in OnEnable.
 */
using ArtificialIntelligence.Events;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Upgrades;
using UnityEngine;

namespace Ragdoll.Boosts
{
    public class FirstAid : MonoBehaviour
    {
        #region FIELDS

        #region VARIABLES

        PhotonView photonView;

        /// <summary>
        /// Prevents a second body, or a second collider of the same ragdoll, from using the kit
        /// before it deactivates.
        /// </summary>
        bool taken;
        /// <summary>
        /// When set, only colliders on exactly bodyLayer qualify, instead of any layer in
        /// bodyLayerMask.
        /// </summary>
        public bool dontTakeByBot;

        #endregion

        #endregion

        #region CLASSES

        public BonusType type;

        [SerializeField]
        internal BoostData bdata;

        #endregion


        #region METHODS

        void Awake()
        {
            photonView = GetComponent<PhotonView>();
        }
        
        void OnEnable()
        {
            taken = false;
        }


        void OnTriggerEnter2D(Collider2D other)
        {
            // Touching a walkable layer raises the spawn event; the body checks below still run
            // for the same collider.
            if(GlobalController.instance.gameSettings.layerMask.walkableLayer == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
            {
                EventManager.OnSpawnFirstAid(this);
            }

            bool collisionBool;

            if (dontTakeByBot == false)
            {
                collisionBool = GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));
            }
            else
            {
                collisionBool = other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.bodyLayer;
            }

            if (collisionBool)
            {
                    Health health = other.GetComponentInParent<Health>();

                    if (health != null)
                    {
                       if (!taken)
                       {
                        taken = true;

                        if (PhotonNetwork.IsConnected)
                        {

                            // Only the client that owns the Health sends the RPC, so each pickup
                            // heals once across all clients. Every client then runs
                            // SetHealthNetwork itself.
                            if (health.photonView.IsMine)
                            {
                                photonView.RPC("SetHealthNetwork", RpcTarget.All, health.photonView.ViewID);
                            }
                        }
                        else
                        {
                            SetHealth(health);
                        }

                        // Raised once per pickup, right after taken is set, on the network path
                        // even when this client is not the owner.
                        EventManager.OnRaisedFirstAid(this, health.current);
                       }
                    }
            }
        }

        /// <summary>
        /// Offline heal. The amount is the base kit value plus the upgrade bonus for player or bot.
        /// For example, firstAidHp 25 plus HitPointAid 10 heals 35.
        /// </summary>
        void SetHealth(Health health)
        {
            BonusUpgradeData boostAddition;

            if (health.current.type == Targets.TargetType.Player)
            {
                boostAddition = UpgradesData.Instance.GetUpgradeData(type, true);
            }
            else
            {
                boostAddition = UpgradesData.Instance.GetUpgradeData(type, false);
            }
            

            health.AddHealth(bdata.firstAidHp + boostAddition.HitPointAid);

                       gameObject.SetActive(false);
        }

        [PunRPC]
        void SetHealthNetwork(int healthId)
        {
            PhotonView view = PhotonView.Find(healthId);

            Health health = view.GetComponent<Health>();

            health.AddHealth(bdata.firstAidHp + UpgradesData.Instance.GetUpgradeData(type, GlobalController.instance.IsLocal(PhotonView.Find(healthId).Owner.ActorNumber)).HitPointAid);

            gameObject.SetActive(false);
        }
        #endregion
    }
}
