using System;
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using Anima2D;

namespace Ragdoll.Roulette
{
    /// <summary>
    /// Spawns an animated winner avatar for a hero type and can remove it again.
    /// </summary>
    class WinCharacter : MonoBehaviour
    {

        /// <summary>
        /// Pairs a hero type with the prefab spawned for it; the first matching entry in chars
        /// wins.
        /// </summary>
        [Serializable]
        class CharAvatar
        {
            [SerializeField]
            internal UnityEngine.UI.Extensions.CharacterStore.HeroType heroType;
            [SerializeField]
            internal GameObject character;
        }

        [SerializeField]
        private List<CharAvatar> chars = new List<CharAvatar>();

        [SerializeField] private RuntimeAnimatorController girlAnimCon;
        [SerializeField] private RuntimeAnimatorController manAnimCon;

        [SerializeField]
        private RectTransform parent;

        private Animator anim;
        private GameObject character;

        internal void SetCharacter(UnityEngine.UI.Extensions.CharacterStore.HeroType typeToViz)
        {
            // If no entry matches, Find returns null and reading character throws.
            SetCharacterGO(typeToViz, chars.Find(a => a.heroType == typeToViz).character);

        }

        private void SetCharacterGO(UnityEngine.UI.Extensions.CharacterStore.HeroType typeToViz, GameObject go)
        {
            // Each call spawns a new instance under parent; earlier instances stay until
            // DestroyCharacter.
            var avatar = Instantiate(go, Vector3.zero, Quaternion.identity, parent.transform);

            avatar.transform.localScale = new Vector3(95f, 95f, 95f);
            // The parent is scaled as well, so the avatar's effective scale is 95 × 9 = 855.
            parent.transform.localScale = Vector3.one * 9;
            avatar.transform.localPosition = Vector3.zero;
            avatar.transform.localPosition = Vector3.up * 15;

            anim = avatar.GetComponent<Animator>();

            // Without a PlayerGlobalSettings instance, the male controller is used.
            if (PlayerGlobalSettings.Instance != null)
            {
                if (PlayerGlobalSettings.Instance.IsGirl(typeToViz))
                {
                    anim.runtimeAnimatorController = girlAnimCon;
                }
                else
                {
                    anim.runtimeAnimatorController = manAnimCon;
                }
            }
            else
            {
                anim.runtimeAnimatorController = manAnimCon;
            }
            // Moves every sprite mesh in the avatar's hierarchy onto one sorting layer.
            foreach (var item in avatar.GetComponentsInChildren<SpriteMeshInstance>())
            {
                item.sortingLayerName = "GameOverCharacter";
            }

            anim.SetTrigger("win");
            anim.enabled = true;
        }

        internal void DestroyCharacter()
        {
            if (anim != null)
            {
                // Removes only the latest avatar, because anim refers to the last spawned
                // instance.
                Destroy(anim.gameObject);
            }
        }
    }
}
