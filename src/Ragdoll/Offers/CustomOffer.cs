/*
 * The post-match offers, on one canvas that survives scene loads. One more chance: a hit that
 * would kill the local player in an offline fight is held, the game pauses and the player may
 * watch a video to be healed; declining applies the held hit. Rate the game: after a win against
 * bots, asked once. Character rental: after lossesToRent losses in a row against bots, a video
 * lends a locked character for the next fight; OnRentingEnd gives it back. The rental is kept in
 * PlayerPrefs, so a restart does not leave the character unlocked.
 */
using System;
using System.IO;
using Managers;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using Random = UnityEngine.Random;

namespace Ragdoll.Offers
{
    [Serializable]
    public class OfferProperty
    {
        public GameObject banner;
        public Button accept;
        public Button decline;
        public Text text;
    }

    public class CustomOffer : MonoBehaviour
    {
        internal static CustomOffer instance;

        const string LoosesKey = "offerLooses";
        const string RentKey = "rentedCharacter";
        const string PreviousKey = "rentPreviousCharacter";

        public Canvas current;

        public OfferProperty moreChanceProperty;
        public OfferProperty rateGameProperty;
        public OfferProperty characterRentProperty;

        public int lossesToRent = 3;

        // State of the current fight, cleared on every scene load.
        bool moreChanceUsed;
        bool moreChanceOpen;
        bool offerShown;
        bool lost;
        bool won;
        float timeScale = 1f;
        Action heldHit;
        Health heldHealth;
        HeroType rentType;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);

            moreChanceProperty.accept.onClick.AddListener(AcceptMoreChance);
            moreChanceProperty.decline.onClick.AddListener(DeclineMoreChance);
            rateGameProperty.accept.onClick.AddListener(() => Rate(true));
            rateGameProperty.decline.onClick.AddListener(() => Rate(false));
            characterRentProperty.accept.onClick.AddListener(AcceptRent);
            characterRentProperty.decline.onClick.AddListener(() => Close(characterRentProperty));

            SceneManager.sceneLoaded += OnSceneLoaded;
            HideAll();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (moreChanceOpen)
                Time.timeScale = timeScale;
            moreChanceUsed = moreChanceOpen = offerShown = lost = won = false;
            heldHit = null;
            heldHealth = null;
            HideAll();
        }

        void HideAll()
        {
            moreChanceProperty.banner.SetActive(false);
            rateGameProperty.banner.SetActive(false);
            characterRentProperty.banner.SetActive(false);
        }

        void Close(OfferProperty property)
        {
            property.banner.SetActive(false);
        }

        #region OneMoreChance

        /// <summary>
        /// True while the one-more-chance banner is open.
        /// </summary>
        public bool IsOneMoreChance()
        {
            return moreChanceOpen;
        }

        /// <summary>
        /// Offered once a fight, offline, outside tutorials and with a connection for the video.
        /// Returns false when the hit is not held.
        /// </summary>
        internal bool HoldHit(Target attacker, Target victim, float damage, Collision2D col, float deathForce, HealthDamageManager hdm, IDamageable target)
        {
            if (moreChanceUsed || PhotonNetwork.IsConnected || hdm == null || hdm.tutorial ||
                Application.internetReachability == NetworkReachability.NotReachable)
                return false;

            moreChanceUsed = true;
            moreChanceOpen = true;
            heldHealth = target as Health;
            heldHit = () =>
            {
                hdm.UpdateDamageAmount(attacker, victim, damage);
                target.TakeDamage(damage, col, deathForce);
            };

            timeScale = Time.timeScale;
            Time.timeScale = 0f;
            moreChanceProperty.banner.SetActive(true);
            return true;
        }

        void AcceptMoreChance()
        {
            if (AdsModel.Instance != null)
                AdsModel.Instance.ShowVideoForReward(() =>
                {
                    if (!moreChanceOpen) return;
                    EndMoreChance();
                    if (heldHealth != null)
                        heldHealth.AddHealth(heldHealth.startHealth);
                });
        }

        void DeclineMoreChance()
        {
            Action hit = heldHit;
            EndMoreChance();
            if (hit != null)
                hit();
        }

        void EndMoreChance()
        {
            moreChanceOpen = false;
            heldHit = null;
            Time.timeScale = timeScale;
            Close(moreChanceProperty);
        }

        #endregion

        #region Rent and rate

        /// <summary>
        /// Called at the end of every fight against bots; counts the losses in a row.
        /// </summary>
        public void LoosesCounting(bool lose)
        {
            lost = lose;
            won = !lose;
            PlayerPrefs.SetInt(LoosesKey, lose ? PlayerPrefs.GetInt(LoosesKey) + 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// True when this game over has shown, or is going to show, an offer.
        /// </summary>
        public bool IsAnyOffersInThisGameOver()
        {
            return moreChanceUsed || offerShown || IsRentDue() || IsRateDue();
        }

        /// <summary>
        /// Shows the rental, or else the rating request, at most one offer a game over.
        /// </summary>
        public void ShowRentAndRate()
        {
            if (offerShown)
                return;

            if (IsRentDue())
            {
                HeroType[] locked = LockedCharacters();
                rentType = locked[Random.Range(0, locked.Length)];
                if (characterRentProperty.text != null)
                    characterRentProperty.text.text = rentType.ToString();
                PlayerPrefs.SetInt(LoosesKey, 0);
                offerShown = true;
                characterRentProperty.banner.SetActive(true);
            }
            else if (IsRateDue())
            {
                PlayerGlobalSettings.Instance.RateFirstTimeShowed = true;
                PlayerGlobalSettings.Instance.SaveToDefaultPath();
                offerShown = true;
                rateGameProperty.banner.SetActive(true);
            }
        }

        bool IsRentDue()
        {
            return lost && PlayerPrefs.GetInt(LoosesKey) >= lossesToRent && !IsCharacterRented() && LockedCharacters().Length > 0;
        }

        bool IsRateDue()
        {
            return won && !PlayerGlobalSettings.Instance.RateFirstTimeShowed;
        }

        void Rate(bool yes)
        {
            Close(rateGameProperty);
            AnalyticsModuleManager am = AnalyticsModuleManager.instance;
            if (am != null)
                am.devToDev.LogRate(yes ? AnalyticsModule.DevToDevController.RateButtonType.yes : AnalyticsModule.DevToDevController.RateButtonType.no);
            if (!yes)
                return;
            if (am != null)
                am.facebook.LogRatedEvent();
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        void AcceptRent()
        {
            if (AdsModel.Instance != null)
                AdsModel.Instance.ShowVideoForReward(() =>
                {
                    Close(characterRentProperty);
                    Rent(rentType);
                });
        }

        public bool IsCharacterRented()
        {
            return PlayerPrefs.HasKey(RentKey);
        }

        /// <summary>
        /// Selects the character for the next fights, remembering the one to give back.
        /// </summary>
        static void Rent(HeroType type)
        {
            PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
            HeroType previous = settings.GetCurrentType();

            CharacterObject data = Data(previous);
            if (data.isSelected)
            {
                data.isSelected = false;
                LoadManager.SaveCharacterData(data);
            }

            data = Data(type);
            data.isUnlocked = true;
            data.isSelected = true;
            LoadManager.SaveCharacterData(data);

            PlayerPrefs.SetString(RentKey, type.ToString());
            PlayerPrefs.SetString(PreviousKey, previous.ToString());
            PlayerPrefs.Save();
            settings.LoadSelectedCharacter();
        }

        /// <summary>
        /// Locks the rented character again and selects the one chosen before.
        /// </summary>
        public static void OnRentingEnd()
        {
            if (!PlayerPrefs.HasKey(RentKey))
                return;

            CharacterObject data = Data((HeroType)Enum.Parse(typeof(HeroType), PlayerPrefs.GetString(RentKey)));
            data.isUnlocked = false;
            data.isSelected = false;
            LoadManager.SaveCharacterData(data);

            data = Data((HeroType)Enum.Parse(typeof(HeroType), PlayerPrefs.GetString(PreviousKey)));
            if (data.isUnlocked)
            {
                data.isSelected = true;
                LoadManager.SaveCharacterData(data);
            }

            PlayerPrefs.DeleteKey(RentKey);
            PlayerPrefs.DeleteKey(PreviousKey);
            PlayerPrefs.Save();
            PlayerGlobalSettings.Instance.LoadSelectedCharacter();
        }

        static CharacterObject Data(HeroType type)
        {
            CharacterObject data = ScriptableObject.CreateInstance<CharacterObject>();
            data.characterType = type;
            return LoadManager.Load(data, type.ToString(), PathManager.GetCharacterPath());
        }

        /// <summary>
        /// Characters saved as locked; one never saved keeps its store default, which is unknown here.
        /// </summary>
        static HeroType[] LockedCharacters()
        {
            HeroType current = PlayerGlobalSettings.Instance.GetCurrentType();
            return Array.FindAll((HeroType[])Enum.GetValues(typeof(HeroType)),
                t => t != current && File.Exists(PathManager.GetCharacterPath() + t + ".json") && !Data(t).isUnlocked);
        }

        #endregion
    }
}
