/*
 * Drives the character shop panel. A static scroll event reports the focused character index, and
 * the handler moves that character's model into view, updates the name and rarity badge in store
 * mode, and decides which unlock controls show. Each character cell configures the point and soul
 * buttons first. The ad, Facebook and Instagram checks then run in that order, each hiding the
 * buttons before it, so when several apply the last one wins. The index set through AssignIndex
 * and a deselect callback are passed into every cell setup call.
 */
using System;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    /// <summary>
    /// Holds inspector references to the shop buttons, labels and badge. The index field comes from
    /// AssignIndex and is separate from the scrolled character index that OnIndexChanged receives.
    /// </summary>
    internal class StoreCharacters : MonoBehaviour
    {
        [SerializeField] internal CellMaker maker;
        [SerializeField] internal Button buttonPoints;
        [SerializeField] internal Button buttonsSouls;
        [SerializeField] internal Button buttonAds;
        [SerializeField] internal Button buttonInstagram;
        [SerializeField] internal Button buttonFacebook;
        [SerializeField] internal Text buttonPointText;
        [SerializeField] internal Text buttonSoulsText;
        [SerializeField] internal Button buttonPlay;
        [SerializeField] internal Image WinInRoulette;
        [SerializeField] internal Image GetInDailyGift;
        [SerializeField] private GameObject animatedCharacters;
        /// <summary>
        /// Badge image, title label and the three sprites it switches between.
        /// </summary>
        [SerializeField] private CharNames logos = new CharNames();
        private int index;
        [SerializeField] private Text adsButtonText;
        [SerializeField] private Image filedBarForAdsButton;

        /// <summary>
        /// When false, scrolling still repositions characters and configures buttons but leaves the
        /// badge and title unchanged.
        /// </summary>
        internal bool IsStore;

        #region MONO_METHODS

        /// <summary>
        /// Both purchase buttons start hidden until a character is focused. Each label is written
        /// to the first Text found under its image, including inactive children.
        /// </summary>
        private void Awake()
        {
            buttonPoints.gameObject.SetActive(false);
            buttonsSouls.gameObject.SetActive(false);
            animatedCharacters.SetActive(true);
            WinInRoulette.GetComponentsInChildren<Text>(true)[0].text = "轮盘中赢得";
            GetInDailyGift.GetComponentsInChildren<Text>(true)[0].text = "每日奖励获得";
        }

        private void Start()
        {
            // The event is static, so the handler is removed in OnDestroy; without that, a
            // destroyed panel would keep receiving index changes.
            ScrollPositionController.OnIndexChange += OnIndexChanged;
        }

        private void OnDestroy()
        {
            ScrollPositionController.OnIndexChange -= OnIndexChanged;
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Calls Init on every cell in maker.all, in list order.
        /// </summary>
        internal void StoreInitialization()
        {
            foreach (var c in maker.all) c.Init();
        }

        internal void AssignIndex(int _index)
        {
            index = _index;
        }


        /// <summary>
        /// Runs the whole refresh for one focused character: position, badge, cell sprite, then the
        /// unlock buttons.
        /// </summary>
        private void OnIndexChanged(int characterIndex)
        {
            if (maker.all != null && maker.all.Count > 0 && maker.all[characterIndex] != null)
            {
                foreach (var c in maker.all)
                {
                    // Every model is lifted 100 units, then the focused one is put back at the
                    // origin. With three cells and characterIndex 1, cells 0 and 2 end at y 100
                    // and cell 1 at y 0.
                    c.current.transform.localPosition = new Vector3(0, 100f, 0);
                }

                AudioManager.instance.Scrolling();

                maker.all[characterIndex].current.transform.localPosition = new Vector3(0, 0, 0);

                if (IsStore)
                {
                    // Special characters get the epic badge and others the normal one; the title
                    // is the character name either way.
                    if (maker.all[characterIndex].data.isSpecial)
                    {
                        logos.Logo.sprite = logos.epic;
                        logos.LogoTitle.text = maker.all[characterIndex].storeData.CharacterName;
                    }
                    else
                    {
                        logos.Logo.sprite = logos.normal;
                        logos.LogoTitle.text = maker.all[characterIndex].storeData.CharacterName;
                    }
                }

                // The cell image is replaced only when a sprite is available, so a null result
                // keeps the previous sprite.
                if (maker.all[characterIndex] != null && maker.all[characterIndex].cell != null &&
                    maker.all[characterIndex].cell.img != null &&
                    maker.all[characterIndex].GetCorrectSprite() != null)
                    maker.all[characterIndex].cell.img.sprite = maker.all[characterIndex].GetCorrectSprite();

                // Both purchase setups run before the other unlock checks, which may then hide
                // these buttons.
                maker.all[characterIndex].SetupButtonPoints(index, buttonPlay, buttonPoints, buttonsSouls,
                    buttonPointText, maker.all[characterIndex].cell.img, SetUnselectedOther, WinInRoulette,
                    GetInDailyGift);
                maker.all[characterIndex].SetupButtonSouls(index, buttonPlay, buttonsSouls, buttonPoints, buttonSoulsText,
                    maker.all[characterIndex].cell.img, SetUnselectedOther, WinInRoulette, GetInDailyGift);

                // Applies only to a locked character that allows ads; otherwise the ad button is
                // hidden.
                if (maker.all[characterIndex].storeData.CanBuyForAds() && !maker.all[characterIndex].isUnlocked())
                {
                    buttonPoints.gameObject.SetActive(false);
                    buttonsSouls.gameObject.SetActive(false);
                    buttonAds.gameObject.SetActive(true);
                    WinInRoulette.gameObject.SetActive(false);
                    GetInDailyGift.gameObject.SetActive(false);

                    maker.all[characterIndex].SetupButtonAds(buttonAds, buttonPlay, index, SetUnselectedOther,
                        maker.all[characterIndex].cell.img, adsButtonText, filedBarForAdsButton);
                }
                else
                {
                    buttonAds.gameObject.SetActive(false);
                }

                //buttonFacebook
                if (maker.all[characterIndex].storeData.forFacebook && !maker.all[characterIndex].isUnlocked())
                {
                    // Facebook overrides the ad option, turning the ad button off even if the
                    // block above just showed it.
                    buttonPoints.gameObject.SetActive(false);
                    buttonsSouls.gameObject.SetActive(false);
                    buttonAds.gameObject.SetActive(false);
                    buttonInstagram.gameObject.SetActive(false);
                    buttonFacebook.gameObject.SetActive(true);
                    WinInRoulette.gameObject.SetActive(false);
                    GetInDailyGift.gameObject.SetActive(false);
                    maker.all[characterIndex].SetupFacebook(buttonFacebook, buttonPlay, index,
                        SetUnselectedOther, maker.all[characterIndex].cell.img);
                }
                else
                {
                    buttonFacebook.gameObject.SetActive(false);
                }

                //buttonInstagram
                if (maker.all[characterIndex].storeData.forInstagram && !maker.all[characterIndex].isUnlocked())
                {
                    // Instagram runs last, so when a character allows both social options only the
                    // Instagram button remains.
                    buttonPoints.gameObject.SetActive(false);
                    buttonsSouls.gameObject.SetActive(false);
                    buttonAds.gameObject.SetActive(false);
                    buttonInstagram.gameObject.SetActive(true);
                    buttonFacebook.gameObject.SetActive(false);
                    WinInRoulette.gameObject.SetActive(false);
                    GetInDailyGift.gameObject.SetActive(false);
                    maker.all[characterIndex].SetupInsta(buttonInstagram, buttonPlay, index,
                        SetUnselectedOther, maker.all[characterIndex].cell.img);
                }
                else
                {
                    buttonInstagram.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Passed as a callback into every cell setup. Clears the selection of the first cell whose
        /// data is marked selected, and does nothing when none is.
        /// </summary>
        private void SetUnselectedOther()
        {
            // deselect current character
            if (maker.all.Exists(a => a.GetData().isSelected))
            {
                maker.all.Find(a => a.GetData().isSelected).SetUnselected();
            }
        }

        /// <summary>
        /// Switches back to the default logo sprite and empties the title, undoing the
        /// per-character badge.
        /// </summary>
        internal void SetLogo()
        {
            logos.Logo.sprite = logos.logoSprite;
            logos.LogoTitle.text = "";
        }

        #endregion
    }

    /// <summary>
    /// Serializable so its fields appear grouped in the inspector under StoreCharacters.
    /// </summary>
    [Serializable]
    internal class CharNames
    {
        [SerializeField] internal Image Logo;
        [SerializeField] internal Text LogoTitle;
        [SerializeField] internal Sprite logoSprite;
        [SerializeField] internal Sprite normal;
        [SerializeField] internal Sprite epic;
    }
}
