/*
 * Marks an object as a player or bot target and caches the matching Player or Bot component in
 * Awake. TargetDifferences is set from the object's layer: 0 on playerBody, 1 for a player on
 * enemyBody, 2 for a bot on enemyBody, and the default 0 on any other layer. Health and gun
 * queries are forwarded to whichever component matches the type.
 */
using ArtificialIntelligence;
using Person;
using UnityEngine;

namespace Ragdoll.Targets
{
    class Target : MonoBehaviour
    {
        #region METHODS

        [SerializeField]
        internal TargetType type;

        internal int TargetDifferences;

        internal Player player;
        internal Bot bot;

        private void Awake()
        {
            Initialization();
        }


        void Initialization()
        {
            if (gameObject.layer == LayerMask.NameToLayer("playerBody"))
            {
                TargetDifferences = 0;
            }
            else if (gameObject.layer == LayerMask.NameToLayer("enemyBody"))
            {
                if (type == TargetType.Player)
                {
                    TargetDifferences = 1;
                }
                else
                {
                    TargetDifferences = 2;
                }
            }

            // Only one of player or bot is assigned; the other stays null.
            if (type == TargetType.Player)
            {
                player = GetComponent<Player>();
            }
            else
            {
                bot = GetComponent<Bot>();
            }
        }


        internal float TargetHealth()
        {
            return type != TargetType.Bot ? player.HealthAmount() : bot.HealthAmount();
        }


        internal bool HasGun()
        {
            // Decides by whether bot is set rather than by type, and falls back to the player's
            // gun state.
            return bot != null ? bot.IsBotHasGun() : player.gunPos.hasGun;
        }
        #endregion
    }
}
