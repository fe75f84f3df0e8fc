/*
 * A ScriptableObject of tunable boost numbers: gravity, four shield parameter sets, first-aid hp,
 * antigravity and jet durations, and amoeba stats. Boost reads the jet and amoeba values,
 * SpinesShield reads the spines damage and distance, and BoostDataHolder copies each field into
 * its persisted copy. Any new field must also be copied in BoostDataHolder.Save, or the persisted
 * copy will lose it.
 */
using UnityEngine;

namespace Ragdoll.Boosts {
    /// <summary>
    /// Lets the asset be created from the editor's Assets menu.
    /// </summary>
    [CreateAssetMenu()]
    class BoostData : ScriptableObject
    {
        [SerializeField]
        internal float gravity;

        /// <summary>
        /// The shield structs are copied by value when the data is saved.
        /// </summary>
        [Header("Shields")]
        [SerializeField]
        internal Basic BasicShield;
        [SerializeField]
        internal Lightning LightningShield;
        [SerializeField]
        internal Spines SpinesShield;
        [SerializeField]
        internal Mirror MirrorShield;

        [Header("First Aid")]
        [SerializeField]
        internal float firstAidHp = 25f;


        [Header("Antigravity boost")]
        [SerializeField]
        internal float antigravityWorkTime = 15f;
        [Header("Jet boost")]
        [SerializeField]
        internal float jetWorkTime = 15f;

        [Header("Ameba")]
        [SerializeField]
        internal float amebaHp = 50f;
        [SerializeField]
        internal float amebaSpeed = 250f;

        /// <summary>
        /// Scaled by the bonus multiplier in Boost. amebaHp and amebaSpeed are passed unscaled.
        /// </summary>
        [SerializeField]
        internal float amebaWorkTime = 8f;

        /// <summary>
        /// Not passed to StartHunting; the amoeba gets it through the data reference that Boost
        /// assigns.
        /// </summary>
        [SerializeField]
        internal float amebaDamage = 90f;

        [System.Serializable]
        internal struct Basic
        {
            [SerializeField]
            internal float hp;
            [SerializeField]
            internal float absorb;
            [SerializeField]
            internal float workTime;
        }

        [System.Serializable]
        internal struct Lightning
        {
            [SerializeField]
            internal float hp;
            [SerializeField]
            internal float absorb;
            [SerializeField]
            internal float workTime;
            [SerializeField]
            internal float force;
            [SerializeField]
            internal float damage;
        }

        [System.Serializable]
        internal struct Mirror
        {
            [SerializeField]
            internal float hp;
            [SerializeField]
            internal float absorb;
            [SerializeField]
            internal float workTime;
            [SerializeField]
            internal float force;
            [SerializeField]
            internal float reflection;
        }

        [System.Serializable]
        internal struct Spines
        {
            [SerializeField]
            internal float hp;
            /// <summary>
            /// SpinesShield adds this, plus the upgrade distance, to both axes of its capsule
            /// trigger.
            /// </summary>
            [SerializeField]
            internal float distance;
            [SerializeField]
            internal float absorb;
            [SerializeField]
            internal float workTime;
            [SerializeField]
            internal float damage;
        }
    }
}
