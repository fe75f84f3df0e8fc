/*
 * Each frame until both are found, Update looks up the scene's Database and the local player's
 * Target, then stops searching once IsStart is true. The getters return the cached opponent, or
 * ask the database for the closest boost, shield or first aid kit to this bot; they use db
 * directly, so callers check IsStart first.
 */
using ArtificialIntelligence.BotDatabase;
using Person;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using UnityEngine;

namespace ArtificialIntelligence.Targeting
{
    // Finds the level's database of items and the bot's opponent (the local player)
    internal class TargetingSystem : MonoBehaviour
    {
        internal Database db;

        private Target target;

        private void Update()
        {
            if (IsStart()) return;

            if (db == null)
            {
                db = FindObjectOfType<Database>();
            }
            // LocalPlayerInstance stays null until the local player spawns, so the lookup simply
            // retries on a later frame.
            if (target == null && Player.LocalPlayerInstance != null)
            {
                target = Player.LocalPlayerInstance.GetComponent<Target>();
            }
        }

        internal bool IsStart()
        {
            return db != null && target != null;
        }

        internal Target GetTargetForShoot()
        {
            return target;
        }

        internal Boost GetBoost()
        {
            return db.GetClosestBoost(transform);
        }

        internal Shield GetShield()
        {
            return db.GetClosestShield(transform);
        }

        internal FirstAid GetFirstAidKit()
        {
            return db.GetClosestFirstAid(transform);
        }
    }
}
