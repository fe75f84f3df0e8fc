/*
 * A creatable data asset holding one store character's state: its hero type, unlock and selection
 * flags, the isGirl and isSpecial flags, and an ad-view counter. GetName returns the hero type's
 * enum name.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    [CreateAssetMenu]
    internal class CharacterObject : ScriptableObject
    {
        [SerializeField] internal HeroType characterType;
        [SerializeField] internal bool isUnlocked;
        [SerializeField] internal bool isSelected;
        [SerializeField] internal bool isGirl;
        [SerializeField] internal bool isSpecial;
        [SerializeField] internal int adsShowed;

        internal string GetName()
        {
            return characterType.ToString();
        }
    }
}
