/*
 * Runs one character entry in the store. It keeps the character's saved unlock and selection
 * record in sync with a file through LoadManager, picks the locked or unlocked sprite, and wires
 * the entry's buttons for each unlock route: coins, souls, rewarded ads or a social share. Awake
 * runs Init, which rewrites some display names and then creates or loads the saved record. Start
 * then forces the unlock flag of premium characters to match the player's premium status. An
 * unlock plays the linked cell's effect, marks the record unlocked and selected, invokes the
 * caller's action, shows the play button and records purchase statistics. The play button leads to
 * PlayGame, which sets the bot options from the mode index and loads the level.
 */
namespace UnityEngine.UI.Extensions.CharacterStore
{
    using Ragdoll.Menu;
    using Ragdoll.Roulette;
    using System;
    using System.IO;
    using UnityEngine.UI.Extensions.Managers;

    /// <summary>
    /// One component per store entry. data is the saved per-player record and storeData holds the
    /// prices, display name and share flags. cell is filled in by ScrollViewCell.UpdateContent when
    /// the entry is shown.
    /// </summary>
    class Character : MonoBehaviour
    {
        [SerializeField]
        internal CharacterStoreData storeData;
        [SerializeField]
        internal CharacterObject data;
        [SerializeField]
        Sprite lockedSprite;
        [SerializeField]
        Sprite unlockedSprite;

        /// <summary>
        /// Shown by Init when the loaded record is both unlocked and selected.
        /// </summary>
        [SerializeField]
        internal GameObject current;
        /// <summary>
        /// Assigned by ScrollViewCell.UpdateContent rather than in the inspector. Every unlock path
        /// calls cell.PlayEffect, so the entry must have been bound to a cell before it is
        /// unlocked.
        /// </summary>
        internal ScrollViewCell cell;

        [SerializeField]
        CoinsHandler coins;
        [SerializeField]
        SoulsHandler souls;

        /// <summary>
        /// Set to true when a share starts and cleared by UnlockShare. Together with currentShare
        /// it decides whether regaining focus completes a share.
        /// </summary>
        bool startSharing;

        /// <summary>
        /// Holds the buttons, index, action and record of the share in progress, so UnlockShare can
        /// finish the unlock after the app regains focus.
        /// </summary>
        [SerializeField, HideInInspector] Share currentShare = null;

        /// <summary>
        /// Plain holder filled by CreateShare. btn is the share button that was tapped, whichever
        /// service it belongs to.
        /// </summary>
        private class Share
        {
            public Button btn, playBtn;
            public int index;
            public Action action;
            public Image img;
            public bool isInsta;
            public CharacterObject data;

            public Share(Button _instabtn, Button _playButton, int _index, Action _action, Image _img, bool _isInsta, CharacterObject _data)
            {
                btn = _instabtn;
                playBtn = _playButton;
                index = _index;
                action = _action;
                img = _img;
                isInsta = _isInsta;
                data = _data;
            }
        }

        internal CharacterObject GetData()
        {
            return data;
        }

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Initialization runs first so that the flags read on the next line come from the saved
        /// file, not from the serialized defaults.
        /// </summary>
        internal void Init()
        {
            Initialization();
            if (data != null && data.isUnlocked && data.isSelected)
            {
                Extensions.Activate(current);
            }
        }

        void Start()
        {
            // Premium characters follow the player's premium status. A premium player gets the
            // character unlocked and saved. Without premium the record is locked and saved again
            // even if it was already locked. Each save replaces data with the record LoadManager
            // returns.
            if (data != null && !data.isUnlocked && storeData.isPremiumChar && PlayerGlobalSettings.Instance.Premium)
            {
                data.isUnlocked = true;
                data = LoadManager.SaveCharacterData(data);
            }
            else if (data != null && storeData.isPremiumChar && !PlayerGlobalSettings.Instance.Premium)
            {
                data.isUnlocked = false;
                data = LoadManager.SaveCharacterData(data);
            }

            // Fall back to a scene search only when nothing was assigned in the inspector.
            if (coins == null)
            {
                coins = FindObjectOfType<CoinsHandler>();
            }

            if (souls == null)
            {
                souls = FindObjectOfType<SoulsHandler>();
            }
        }

        /// <summary>
        /// Fills the same references in the editor whenever the component's values change.
        /// </summary>
        private void OnValidate()
        {
            if (coins == null)
            {
                coins = FindObjectOfType<CoinsHandler>();
            }

            if (souls == null)
            {
                souls = FindObjectOfType<SoulsHandler>();
            }
        }

        /// <summary>
        /// Compares storeData.CharacterName by exact equality and replaces each matched English
        /// name with a localized display name. Once a name has been replaced it matches no branch,
        /// so later calls leave it as it is. Two branches also turn off a share flag for their
        /// character.
        /// </summary>
        void Initialization()
        {
            if (storeData.CharacterName == "Space Princess")
            {
                storeData.CharacterName = "空间公主";
            }
            else if (storeData.CharacterName == "Mr. Moustache")
            {
                storeData.CharacterName = "胡子先生";
            }
            else if (storeData.CharacterName == "Epic Woman")
            {
                storeData.CharacterName = "史诗般的女人";
            }
            else if (storeData.CharacterName == "Kung-fu Ninja")
            {
                storeData.CharacterName = "功夫忍者";
            }
            else if (storeData.CharacterName == "Slightly-Dead Corsair")
            {
                storeData.CharacterName = "该死的海盗船";
            }
            else if (storeData.CharacterName == "Larry Quarter")
            {
                storeData.CharacterName = "拉里·季";
            }
            else if (storeData.CharacterName == "Lucky Pirate")
            {
                storeData.CharacterName = "幸运的海盗";
            }
            else if (storeData.CharacterName == "Richard Cucumber")
            {
                storeData.CharacterName = "理查德黄瓜";
            }
            else if (storeData.CharacterName == "C-3PP")
            {
                storeData.CharacterName = "工艺程序";
            }
            else if (storeData.CharacterName == "Kawaii Princess")
            {
                storeData.CharacterName = "卡哇伊的公主";
            }
            else if (storeData.CharacterName == "Alien Nut")
            {
                storeData.CharacterName = "异形螺母";
            }
            else if (storeData.CharacterName == "Donnie Т.")
            {
                storeData.CharacterName = "唐尼";
            }
            else if (storeData.CharacterName == "Lily Rose")
            {
                storeData.CharacterName = "莉莉";
            }
            else if (storeData.CharacterName == "Creepy Thing")
            {
                storeData.CharacterName = "埃比东西";
            }
            else if (storeData.CharacterName == "Mysterious Wrestler")
            {
                storeData.CharacterName = "神秘的摔跤手";
            }
            else if (storeData.CharacterName == "Cheerleader")
            {
                storeData.CharacterName = "啦啦队长";
            }
            else if (storeData.CharacterName == "Crazy Girl")
            {
                storeData.CharacterName = "疯狂的女孩";
            }
            else if (storeData.CharacterName == "Thai Sun")
            {
                storeData.CharacterName = "泰国太阳";
            }
            else if (storeData.CharacterName == "Dr. Acula")
            {
                storeData.CharacterName = "阿库拉博士";
            }
            else if (storeData.CharacterName == "Put-Out")
            {
                storeData.CharacterName = "刺杀";
            }
            else if (storeData.CharacterName == "Dead Suit")
            {
                storeData.CharacterName = "死侍";
            }
            else if (storeData.CharacterName == "Evil Princess")
            {
                storeData.CharacterName = "邪恶公主";
            }
            else if (storeData.CharacterName == "Explosive Ruler")
            {
                storeData.CharacterName = "爆炸性的统治者";
            }
            else if (storeData.CharacterName == "Monster Slayer")
            {
                storeData.CharacterName = "怪物猎人";
            }
            else if (storeData.CharacterName == "Green Funnyman")
            {
                storeData.CharacterName = "绿色的幽默作家";
            }
            else if (storeData.CharacterName == "Snow Guardian")
            {
                storeData.CharacterName = "雪监护人";
                // Turns off the forFacebook flag for this one entry.
                storeData.forFacebook = false;
            }
            else if (storeData.CharacterName == "Howard Donnutson")
            {
                storeData.CharacterName = "霍华德·唐纳逊";
            }
            else if (storeData.CharacterName == "Fish King")
            {
                storeData.CharacterName = "鱼王";
            }
            else if (storeData.CharacterName == "Wavy Joe")
            {
                storeData.CharacterName = "波浪乔";
            }
            else if (storeData.CharacterName == "Dragon Nanny")
            {
                storeData.CharacterName = "龙妈";
                // Turns off the forInstagram flag for this one entry.
                storeData.forInstagram = false;
            }
            // The save file path is the character folder plus data.GetName() plus ".json". If that
            // file does not exist yet, the current record is written to create it and loading is
            // skipped.
            if (data != null)
                if (!File.Exists(PathManager.GetCharacterPath() + data.GetName() + ".json"))
                {
                    data = LoadManager.SaveCharacterData(data);
                    return;
                }

            // Otherwise the in-memory record is replaced by the one stored on disk.
            if (data != null)
                data = LoadManager.LoadCharacterData(data);
        }

        /// <summary>
        /// Falls back to the locked sprite when there is no record.
        /// </summary>
        internal Sprite GetCorrectSprite()
        {
            if (data != null)
            {
                if (data.isUnlocked)
                    return unlockedSprite;
                else
                    return lockedSprite;
            }
            return lockedSprite;
        }

        internal bool isUnlocked()
        {
            return data.isUnlocked;
        }

        /// <summary>
        /// Acts only on a record that is neither unlocked nor selected, and saves only then. A
        /// locked record that is already marked selected is left unchanged.
        /// </summary>
        void SetUnlockedAndSetSelected()
        {
            if (data != null)
                if (!data.isUnlocked && !data.isSelected)
                {
                    data.isUnlocked = true;
                    data.isSelected = true;
                    data = LoadManager.SaveCharacterData(data);
                }
        }

        /// <summary>
        /// Changes and saves the record only when it is unlocked and not yet selected, so repeated
        /// calls do nothing.
        /// </summary>
        internal void SetSelected()
        {
            if (data != null)
                if (data.isUnlocked && !data.isSelected)
                {
                    data.isSelected = true;
                    data = LoadManager.SaveCharacterData(data);
                }
        }

        /// <summary>
        /// Mirror of SetSelected: it clears and saves the selection only when the record is
        /// unlocked and currently selected.
        /// </summary>
        internal void SetUnselected()
        {
            if (data != null)
                if (data.isUnlocked && data.isSelected)
                {
                    data.isSelected = false;
                    data = LoadManager.SaveCharacterData(data);
                }
        }

        /// <summary>
        /// Shows ad progress toward an unlock. For example, with adsShowed 2 and PriceAds() 5 the
        /// text reads "2/5" and the bar fills to 0.4.
        /// </summary>
        internal void SetupButtonAds(Button adsButton, Button playButton, int index, Action action, Image img, Text btnText, Image fBar)
        {
            adsButton.gameObject.SetActive(true);
            btnText.text = data.adsShowed + "/" + storeData.PriceAds();
            // Both casts are needed: integer division of 2 by 5 would give 0 and leave the bar
            // empty.
            fBar.fillAmount = (float)data.adsShowed / (float)storeData.PriceAds();
            // The delegate carries every UI reference through the reward callback to Unlock.
            Action actionButton = delegate { Unlock(adsButton, playButton, index, action, img, btnText, fBar); };
            playButton.gameObject.SetActive(false);
            // This method runs again after every rewarded ad, so old listeners are cleared first.
            // Otherwise one tap would request several videos.
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(() =>
            {
                AdsModel.Instance.ShowVideoForReward(actionButton);
            });
        }

        /// <summary>
        /// Same as SetupInsta except that isInsta is false, which makes CreateShare post to the
        /// other service.
        /// </summary>
        internal void SetupFacebook(Button btn, Button playButton, int index, Action action, Image img)
        {
            btn.gameObject.SetActive(true);
            Action actionButton = delegate { UnlockInsta(btn, playButton, index, action, img, false); };
            playButton.gameObject.SetActive(false);
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => actionButton());
        }

        internal void SetupInsta(Button instabtn, Button playButton, int index, Action action, Image img)
        {
            instabtn.gameObject.SetActive(true);
            Action actionButton = delegate { UnlockInsta(instabtn, playButton, index, action, img, true); };
            playButton.gameObject.SetActive(false);
            instabtn.onClick.RemoveAllListeners();
            instabtn.onClick.AddListener(() => actionButton());
        }

        /// <summary>
        /// The share flow leaves the app, and the unlock is granted when focus comes back, not on
        /// any confirmation that the post was made. Comparing characterType ties the completion to
        /// the character that started the share.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus && startSharing && currentShare != null && currentShare.data.characterType == data.characterType)
            {
                UnlockShare();
            }
        }

        /// <summary>
        /// Starts a share only when some network is reachable; otherwise it shows the no-internet
        /// panel.
        /// </summary>
        private void UnlockInsta(Button instabtn, Button playButton, int index, Action action, Image img, bool isInsta)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                startSharing = true;
                // The button is disabled and cleared so a second tap cannot start another share
                // while this one is pending.
                instabtn.interactable = false;

                instabtn.onClick.RemoveAllListeners();

                CreateShare(instabtn, playButton, index, action, img, isInsta);
            }
            else
            {
                // When offline, the panel opens only if a GameSettingsMenu exists in the scene;
                // otherwise nothing happens.
                var settingsMenu = FindObjectOfType<GameSettingsMenu>();
                if (settingsMenu == null)
                {
                    return;
                }
                settingsMenu.OpenNoInternet();
            }
        }

        private void CreateShare(Button instabtn, Button playButton, int index, Action action, Image img, bool isInsta)
        {
            // The share is recorded before the post call so UnlockShare has everything it needs
            // when focus returns.
            currentShare = new Share(instabtn, playButton, index, action, img, isInsta, data);
            if (isInsta)
            {
                if (AnalyticsModuleManager.instance == null)
                {
                    return;
                }
                AnalyticsModuleManager.instance.facebook.share.PostOnInstagram();
            }
            else
            {
                if (AnalyticsModuleManager.instance == null)
                {
                    return;
                }
                AnalyticsModuleManager.instance.facebook.share.PostToFacebook();
            }
        }

        /// <summary>
        /// Completes a share unlock. startSharing is cleared first so a later focus event does not
        /// run the unlock again.
        /// </summary>
        private void UnlockShare()
        {
            startSharing = false;
            currentShare.btn.interactable = true;
            currentShare.btn.gameObject.SetActive(false);
            cell.PlayEffect(data.isSpecial);
            SetUnlockedAndSetSelected();
            // The caller's action runs between the two selection calls. SetSelected then restores
            // the selection if the action cleared it, because it only acts on an unlocked,
            // unselected record.
            currentShare.action.Invoke();
            SetSelected();
            currentShare.img.sprite = GetCorrectSprite();
            currentShare.playBtn.onClick.RemoveAllListeners();
            currentShare.playBtn.gameObject.SetActive(true);
            // The lambda reads currentShare when the button is clicked, not now, so it uses the
            // index of whatever share is stored at click time.
            currentShare.playBtn.onClick.AddListener(() => PlayGame(currentShare.index));
            MonoDebug.LogError(currentShare.playBtn.name + " " + currentShare.index);
            AddSkinBoughtStat();
            // A final save writes the record after all the state changes above.
            data = LoadManager.SaveCharacterData(data);
        }

        /// <summary>
        /// Callback for each completed rewarded ad. The counter is saved before the threshold
        /// check, so progress survives even if the unlock is not reached. With PriceAds() 3, the
        /// first two ads fall to the else branch, which rewires the button; the third makes
        /// adsShowed 3, which meets the threshold and unlocks.
        /// </summary>
        private void Unlock(Button adsButton, Button playBtn, int index, Action action, Image img, Text btnText, Image fBar)
        {
            data.adsShowed++;
            btnText.text = data.adsShowed + "/" + storeData.PriceAds();
            fBar.fillAmount = (float)data.adsShowed / (float)storeData.PriceAds();
            data = LoadManager.SaveCharacterData(data);
            if (data.adsShowed >= storeData.PriceAds())
            {
                adsButton.onClick.RemoveAllListeners();
                adsButton.gameObject.SetActive(false);
                cell.PlayEffect(data.isSpecial);
                SetUnlockedAndSetSelected();
                action.Invoke();
                SetSelected();
                img.sprite = GetCorrectSprite();
                playBtn.gameObject.SetActive(true);
                playBtn.onClick.RemoveAllListeners();
                playBtn.onClick.AddListener(() => PlayGame(index));
                AddSkinBoughtStat();
                data = LoadManager.SaveCharacterData(data);
            }
            else
            {
                SetupButtonAds(adsButton, playBtn, index, action, img, btnText, fBar);
            }
        }

        /// <summary>
        /// Arranges the coin-priced controls for this entry. When data is null only the sprite is
        /// set, which is then the locked one. The early returns below skip the sprite assignment at
        /// the end, so img keeps its previous sprite in those cases.
        /// </summary>
        internal void SetupButtonPoints(int index, Button playBtn, Button button, Button otherButton, Text buttonText, Image img, Action action, Image roulette, Image daily)
        {
            if (data != null)
                if (!data.isUnlocked)
                {
                    // These two characters can only be obtained through the daily reward, so only
                    // the daily marker is shown.
                    if (data.characterType == HeroType.Thanos || data.characterType == HeroType.BestMan)
                    {
                        button.onClick.RemoveAllListeners();
                        button.gameObject.SetActive(false);
                        otherButton.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        daily.gameObject.SetActive(true);
                        roulette.gameObject.SetActive(false);
                        return;
                    }
                    else if (data.characterType == HeroType.Joker)
                    {
                        button.onClick.RemoveAllListeners();
                        button.gameObject.SetActive(false);
                        otherButton.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(true);
                        daily.gameObject.SetActive(false);
                        // This character can only be obtained from the roulette, whose marker is
                        // placed at y -325.
                        roulette.rectTransform.anchoredPosition = new Vector2(0, -325);
                        return;
                    }
                    else if (data.isSpecial)
                    {
                        // Special characters cannot be bought with coins, so every control is
                        // hidden.
                        button.onClick.RemoveAllListeners();
                        button.gameObject.SetActive(false);
                        otherButton.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        daily.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(false);
                        return;
                    }
                    // Regular locked characters get both purchase buttons, with the coin price on
                    // the label.
                    button.gameObject.SetActive(true);
                    otherButton.gameObject.SetActive(true);
                    playBtn.gameObject.SetActive(false);
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => BuyCharacterPoints(action, index, playBtn, button, otherButton, buttonText, img, roulette, daily));
                    buttonText.text = storeData.GetPricePoints().ToString();
                }
                else if (data.isUnlocked)
                {
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(true);
                    // The caller's action is invoked every time an unlocked entry is set up, and
                    // is followed by SetSelected.
                    action.Invoke();
                    SetSelected();
                    playBtn.onClick.RemoveAllListeners();
                    playBtn.onClick.AddListener(() => PlayGame(index));
                    // In custom menu mode 2, which PlayGame treats as the tutorial, the tutorial
                    // arrow is placed at the play button's height.
                    if (PlayerGlobalSettings.Instance.CustomMenu == 2)
                    {
                        GameObject.FindObjectOfType<CustomMenu.CustomMenuManager>().SetDowndArrowSM(playBtn.targetGraphic.rectTransform.anchoredPosition.y);
                    }
                }
            img.sprite = GetCorrectSprite();
        }

        /// <summary>
        /// Soul-priced counterpart of SetupButtonPoints. Here special characters, and HarleyQueen,
        /// can be bought, and the positions differ.
        /// </summary>
        internal void SetupButtonSouls(int index, Button playBtn, Button button, Button otherButton, Text buttonText, Image img, Action action, Image roulette, Image daily)
        {
            if (data != null)
                if (!data.isUnlocked)
                {
                    if (data.characterType == HeroType.SailorMoon)
                    {
                        // This case only hides and clears the purchase button. The other controls
                        // keep their previous state, and the sprite is not updated.
                        button.onClick.RemoveAllListeners();
                        button.gameObject.SetActive(false);
                        return;
                    }
                    else if (data.characterType == HeroType.HarleyQueen)
                    {
                        // The roulette marker sits at y -220 with the purchase button below it at
                        // -400. This branch does not return, so the purchase listener is wired
                        // below.
                        button.gameObject.SetActive(true);
                        otherButton.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(true);
                        daily.gameObject.SetActive(false);
                        roulette.rectTransform.anchoredPosition = new Vector2(0, -220);
                        button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -400);
                    }
                    else if (data.characterType == HeroType.Joker)
                    {
                        button.onClick.RemoveAllListeners();
                        button.gameObject.SetActive(false);
                        otherButton.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(true);
                        daily.gameObject.SetActive(false);
                        roulette.rectTransform.anchoredPosition = new Vector2(0, -325);
                        return;
                    }
                    else if (data.characterType == HeroType.Thanos || data.characterType == HeroType.BestMan)
                    {
                        otherButton.gameObject.SetActive(false);
                        button.gameObject.SetActive(false);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(false);
                        daily.gameObject.SetActive(true);
                        return;
                    }
                    else if (data.isSpecial)
                    {
                        // Special characters are bought with souls through a single button placed
                        // at y -325.
                        otherButton.gameObject.SetActive(false);
                        button.gameObject.SetActive(true);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(false);
                        daily.gameObject.SetActive(false);
                        if (data.characterType != HeroType.HarleyQueen)
                        {
                            button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -325);
                        }
                        else
                        {
                            button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -400);
                        }
                    }
                    else
                    {
                        // Regular characters show both buttons, with the soul button at y -400.
                        button.gameObject.SetActive(true);
                        otherButton.gameObject.SetActive(true);
                        playBtn.gameObject.SetActive(false);
                        roulette.gameObject.SetActive(false);
                        daily.gameObject.SetActive(false);
                        button.targetGraphic.rectTransform.anchoredPosition = new Vector2(0, -400);
                    }
                    // Reached by the HarleyQueen, special and regular branches; the button buys
                    // with souls at GetPriceSouls().
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => BuyCharacterSouls(action, index, playBtn, button, otherButton, buttonText, img, roulette, daily));
                    buttonText.text = storeData.GetPriceSouls().ToString();
                }
                else if (data.isUnlocked)
                {
                    button.gameObject.SetActive(false);
                    otherButton.gameObject.SetActive(false);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(true);
                    roulette.gameObject.SetActive(false);
                    daily.gameObject.SetActive(false);
                    action.Invoke();
                    SetSelected();
                    playBtn.onClick.RemoveAllListeners();
                    playBtn.onClick.AddListener(() => PlayGame(index));
                }
            img.sprite = GetCorrectSprite();
        }

        /// <summary>
        /// Handles a coin purchase tap. When there are enough coins, it unlocks the record and then
        /// calls SetupButtonPoints again. That call now takes the unlocked branch, which shows the
        /// play button, invokes the action a second time and sets the unlocked sprite.
        /// </summary>
        void BuyCharacterPoints(Action action, int index, Button playBtn, Button button, Button otherButton, Text text, Image img, Image roulette, Image daily)
        {
            // Tutorial step 14 is logged on every tap while CustomMenu is below 5, before the
            // price check, so it is also logged for taps that cannot afford the character.
            if (PlayerGlobalSettings.Instance.CustomMenu < 5)
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(14);
                MonoDebug.LogAssertion("Analytocs Tutorial Log Step 14");
            }
            if (PlayerGlobalSettings.Instance.Points >= storeData.GetPricePoints())
            {
                if (RouletteModManager.instance != null)
                {
                    RouletteModManager.instance.OnPurchaseCharacter();
                }
                // The price is passed to the coin handler as a negative amount.
                coins.AddCoinsAnimation(-storeData.GetPricePoints());
                action.Invoke();
                cell.PlayEffect(data.isSpecial);
                SetUnlockedAndSetSelected();
                SetupButtonPoints(index, playBtn, button, otherButton, text, img, action, roulette, daily);
                MonoDebug.LogBlue("Character " + data.GetName() + " is unlocked!");
                // A fresh lookup refreshes the displayed coin total, separately from the coins
                // field.
                var coinsText = FindObjectOfType<CoinsHandler>();
                if (coinsText != null)
                {
                    coinsText.SetCoinsText();
                }
                AddSkinBoughtStat();
            }
            else
            {
                // With too few coins, the tap plays the no-coins sound and opens the bank banner.
                AudioManager.instance.NoCoins();
                MiniBank.instance.OpenBanner();
            }
        }

        /// <summary>
        /// Same flow as BuyCharacterPoints, but for souls and without the tutorial logging.
        /// </summary>
        void BuyCharacterSouls(Action action, int index, Button playBtn, Button button, Button otherButton, Text text, Image img, Image roulette, Image daily)
        {
            if (PlayerGlobalSettings.Instance.Souls >= storeData.GetPriceSouls())
            {
                if (RouletteModManager.instance != null)
                {
                    RouletteModManager.instance.OnPurchaseCharacter();
                }
                souls.AddSoulsAnimation(-storeData.GetPriceSouls());
                action.Invoke();
                cell.PlayEffect(data.isSpecial);
                SetUnlockedAndSetSelected();
                SetupButtonSouls(index, playBtn, button, otherButton, text, img, action, roulette, daily);
                MonoDebug.LogBlue("Character " + data.GetName() + " is unlocked!");
                var soulsText = FindObjectOfType<SoulsHandler>();
                if (soulsText != null)
                {
                    soulsText.SetSoulsText();
                }
                AddSkinBoughtStat();
            }
            else
            {
                AudioManager.instance.NoSouls();
                MiniBank.instance.OpenBanner();
            }
        }

        /// <summary>
        /// Records a purchase. The name logged is the one after Initialization, so it is the
        /// localized name. The first two calls are skipped when the analytics manager is absent;
        /// the daily quest and stats singletons are called directly.
        /// </summary>
        void AddSkinBoughtStat()
        {
            AnalyticsModuleManager.instance?.devToDev.LogPurchaseCharacter(storeData.CharacterName);
            AnalyticsModuleManager.instance?.devToDev.IncrementCharacters();
            DailyQuestData.Instance.AddStatistic(DailyStatName.buyChar, 1);
            PlayFabStats.instance.IncrementLocalStat(StatName.skinsBought, 1);
            PlayFabStats.instance.ShowNewAchievements();
        }

        /// <summary>
        /// Starts a match for the mode index. The click sound plays and the banner is hidden before
        /// the energy check, so both still happen when there is no energy.
        /// </summary>
        void PlayGame(int index)
        {

            GGManager.Log("sasa--Character PlayGame:" + index);
            GGManager.hideBanner();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startGameClick);
            // With no energy left, the energy purchase menu opens and the game does not start.
            if (PlayerGlobalSettings.Instance.Energy <= 0)
            {
                FindObjectOfType<Ragdoll.Menus.BuyCoinsEnergy>().OpenEnergy();
                return;
            }
            // Index 2 marks the game as not a bot game.
            if (index == 2)
            {
                Ragdoll.Settings.StaticSettings.IsThisGameThisBot = false;
                // Starting this mode ends an active character rental.
                if (Ragdoll.Offers.CustomOffer.instance != null && Ragdoll.Offers.CustomOffer.instance.IsCharacterRented())
                {
                    Ragdoll.Offers.CustomOffer.OnRentingEnd();
                }
            }
            else if (index == 5)
            {
                // Index 5 uses one bot with a random skin, and also ends a rental.
                Ragdoll.Settings.StaticSettings.botCount = 1;
                BotSkinManager.SetRandomBotObject();
                Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
                if (Ragdoll.Offers.CustomOffer.instance != null && Ragdoll.Offers.CustomOffer.instance.IsCharacterRented())
                {
                    Ragdoll.Offers.CustomOffer.OnRentingEnd();
                }
            }
            else
            {
                // The other indices set the bot count from the index. For example, index 3 gives 2
                // bots. Any index other than 1, 3 or 4 keeps the previous botCount.
                BotSkinManager.SetRandomBotObject();
                Ragdoll.Settings.StaticSettings.IsThisGameThisBot = true;
                PlayerGlobalSettings.Instance.isFromPvp = false;
                if (index == 1)
                {
                    Ragdoll.Settings.StaticSettings.botCount = 1;
                }
                else if (index == 3)
                {
                    Ragdoll.Settings.StaticSettings.botCount = 2;
                }
                else if (index == 4)
                {
                    Ragdoll.Settings.StaticSettings.botCount = 3;
                }
            }

            // In custom menu mode 2 the tutorial is completed by loading the "Tutorial_3.1" scene
            // instead of the chosen level.
            if (PlayerGlobalSettings.Instance.CustomMenu == 2)
            {
                AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(15);
                MonoDebug.LogAssertion("Analytocs Tutorial Log Step 15");
                GameObject.FindObjectOfType<CustomMenu.CustomMenuManager>().Claim();
                GameObject.FindObjectOfType<FaderToLevel>().FadeToLevel("Tutorial_3.1", false, false);
            }
            else
            {
                LevelManager.LoadGame(index);
            }
        }
    }
}
