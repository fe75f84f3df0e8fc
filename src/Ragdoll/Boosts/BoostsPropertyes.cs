/*
 * References that Boost uses but never upgrades: the jet sprite prefab with its local position and
 * scale under the chest, and the amoeba prefab, which serves as the pool key.
 */
using UnityEngine;

namespace Ragdoll.Boosts {
    [CreateAssetMenu()]
    class BoostsPropertyes : ScriptableObject
    {
        [Header("Jet Boost")]
        [SerializeField]
        internal RectTransform JetSpritePrefab;
        [SerializeField]
        internal Vector3 JetSpritePrefabLocalPosition = Vector3.zero;
        [SerializeField]
        internal Vector3 JetSpritePrefabScale = Vector3.one;

        [Header("Amoeba")]
        [SerializeField]
        internal SuperAmeba amoeba;
    }
}
