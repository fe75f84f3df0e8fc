/*
 * A creatable data asset describing how one character type is sold: its playable prefab, its
 * prices in points, souls and ads, and flags for ad, Instagram, Facebook and premium availability.
 * The private fields are exposed only through getters, so only the internal flags and
 * CharacterName can be set directly by other code.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    [CreateAssetMenu]
    internal class CharacterStoreData : ScriptableObject
    {
        [SerializeField, Tooltip("This is type of current character.")] private HeroType characterType;

        [SerializeField, Tooltip("This is play ready character prefab.")] private GameObject character;
        [SerializeField, Tooltip("This is price for current type of character.")] private int pricePoints;
        [SerializeField] private int priceSouls;
        [SerializeField] private bool canBuyForAds = false;
        [SerializeField] internal bool forInstagram = false;
        [SerializeField] internal bool forFacebook = false;
        [SerializeField] private int priceAds;

        [SerializeField] internal bool isPremiumChar=false;

        [SerializeField] internal string CharacterName;
        // Getters
        internal HeroType GetType()
        {
            return characterType;
        }

        internal GameObject GetCharacter()
        {
            return character;
        }

        internal int GetPricePoints()
        {
            return pricePoints;
        }

        internal int GetPriceSouls()
        {
            return priceSouls;
        }

        internal bool CanBuyForAds()
        {
            return canBuyForAds;
        }

        /// <summary>
        /// Returns priceAds whether or not canBuyForAds is set.
        /// </summary>
        internal int PriceAds()
        {
            return priceAds;
        }
    }
}
