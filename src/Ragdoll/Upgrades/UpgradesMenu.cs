/*
 * Drives an upgrades screen that slides in, shows three scrollable groups of upgrade icons built
 * from upgradeSettings, and opens a side panel for the icon the player taps. Start builds every
 * icon and wires the group title buttons and the panel close trigger; Update highlights the group
 * under the scroll position and handles Escape. Tapping an icon calls SetRP, which reads the
 * current tier and level from UpgradesData.Instance and fills either the in-progress view or the
 * finished view. The buy buttons check the balance, spend coins or souls, call
 * UpgradesData.Instance.Upgrade, refresh the panel through SetRP and play the new-field animation.
 * In the Tutorial_3.2 scene most icons and buttons are locked and closing the menu unlocks the
 * results screen's next button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Ragdoll.Upgrades
{
    public class UpgradesMenu : MonoBehaviour
    {
        public AnimationCurve scaleCurve;
        public float scaleAnimTime;

        [SerializeField] internal Ragdoll.Menus.BuyCoinsEnergy energyBanner;
        [SerializeField] internal RealMoneyShop shop;

        public SLayout menuS;
        public float menuOpenTime;
        public float moveTime;

        public float scrollMod;
        /// <summary>
        /// Group currently highlighted by Update: 0 weapons, 1 shields, 2 bonuses. It starts at -1
        /// so the first frame that lands in any range applies the title sprites.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// Global index of the upgrade shown in the side panel. The -1 start never equals an index,
        /// because indices are assigned from 0 upward in the Set*Icons methods.
        /// </summary>
        private int lastSelected = -1;

        public UpgradeSettings upgradeSettings;
        public GameObject weaponIcon;
        public RectTransform content;
        public RectTransform viewPort;
        public HorizontalLayoutGroup horGroup;
        public Sprite openedTier, closedTier;

        [Header("Right Panel")]
        public Text upgradeName;
        public GameObject notFinished;
        public float rpAnimTime;
        public SLayout rightPanel;
        public EventTrigger close;
        public Image icon;
        public GameObject iconEffect;
        public Image tier1, tier2, tier3;
        public MenuUpgradeField[] upgradeFields;
        public Image fillMeter;
        public Text levelText;
        public Button buyButton;
        public Text coinsText;

        public Button buySoulsButton;
        public Text soulsText;

        [Header("Finished RightPanel")]
        public Text finishedRPName;
        public GameObject finished;
        public Image finishedIcon;
        public GameObject finishedIconEffect;
        public Image[] finishedUpgradeFields;
        public SLayout finishedIconS;

        public Image rpBG;
        public Sprite notFinishedBG, finishedBG;

        [Header("Get Upgrade Animation")]
        public EventTrigger getNewTrigger;
        public float bgTime;
        public float iconTime;
        public float showTime;
        public SLayout[] tapeS;
        public SLayout bgGetNew;
        public SLayout iconGetNew;
        public Image upgradedField;
        public Text newUpDescription;


        [Header("Items setup")]
        public UpgradeMenuItem weapons;
        public UpgradeMenuItem shields, bonuses;
        UpgradeMenuItem[] allItems;

        /// <summary>
        /// X of the side panel while hidden, recorded in Start after the panel is pushed right by
        /// its width. The open position is rpStartX - width.
        /// </summary>
        float rpStartX;
        /// <summary>
        /// True from OpenRP or ResetRP until CloseRP. SetRP reads it to decide whether to slide the
        /// panel in, and Escape reads it to close the panel before the whole menu.
        /// </summary>
        bool rpOpened;

        CoinsHandler coins;
        SoulsHandler souls;

        [Header("Tutorial")]
        public GameObject arrow;
        public GameObject arrowShop;
        public Button upgradesButton;
        void Start()
        {
            // Both handlers are looked up once here and used later by the buy methods to play the
            // spend animations.
            coins = FindObjectOfType<CoinsHandler>();
            souls = FindObjectOfType<SoulsHandler>();
            // Pushes the panel off to the right by its own width before its start X is stored, so
            // rpStartX is the hidden position.
            rightPanel.position += new Vector2(rightPanel.width, 0);
            rpStartX = rightPanel.position.x;
            // The menu is shifted by its height and that shifted y is kept as menuSstartY, the
            // closed position. OpenUpgrades animates toward menuSstartY - height.
            menuS.position += new Vector2(0, menuS.height);
            menuSstartY = menuS.position.y;
            menuS.gameObject.SetActive(false);

            // allItems must be filled here because Update passes these three entries to
            // SetTitleSprites from its first frame on.
            allItems = new UpgradeMenuItem[3];
            allItems[0] = weapons;
            allItems[1] = shields;
            allItems[2] = bonuses;

            iconEffect.SetActive(false);
            finishedIconEffect.SetActive(false);

            // Each of these adds a PointerDown entry to a title button's EventTrigger without
            // clearing it first, so they rely on Start running once per instance.
            SetWeaponsButton();
            SetShieldButton();
            SetBonusButton();

            CloseRPButton();

            // The order of these three calls matters: shields take their indices after the weapon
            // count and bonuses after weapons plus shields.
            SetWeaponsIcons();
            SetShieldIcons();
            SetBonusIcons();

            GGManager.FindObj("UpgradesMenu Start");
        }

        public void OpenUpgrades()
        {
            // Any running menu animation is cancelled first so a quick close-then-open starts a
            // single slide toward the open position.
            AudioManager.instance.Click();
            if(menuS.isAnimating)
            {
                menuS.CancelAnimations();
            }
            menuS.Animate(menuOpenTime, () => {menuS.position = new Vector2(0, menuSstartY - menuS.height); });
            menuS.gameObject.SetActive(true);
        }

        public void CloseUpgrades()
        {
            // An inactive menu returns at once, so an extra call plays no sound, starts no
            // animation and repeats none of the tutorial changes.
            if(!menuS.gameObject.activeSelf)
            {
                return;
            }
            // The side panel is closed first so it slides back to rpStartX with the menu and is
            // hidden the next time the menu opens.
            CloseRP();
            AudioManager.instance.BackButton();
            if(menuS.isAnimating)
            {
                menuS.CancelAnimations();
            }
            // The trailing callback deactivates the menu, which is why the check above can use
            // activeSelf to tell whether the menu is open.
            menuS.Animate(menuOpenTime, () => {menuS.position = new Vector2(0, menuSstartY); }, () => {menuS.gameObject.SetActive(false);});
            
            // Leaving the menu in the tutorial scene locks the upgrades button and the exit, and
            // enables the results screen's next button so the player can move on.
            if(SceneManager.GetActiveScene().name == "Tutorial_3.2")
            {
                FindObjectOfType<Tutorial32Arrows>().DisableExit();
                if(arrow != null)
                {
                    arrow.SetActive(false);
                }
                if(upgradesButton != null)
                {
                    upgradesButton.interactable = false;
                }
                FindObjectOfType<ResultsHandler>().nextButton.interactable = true;
            }
        }

        void Update()
        {
            // Picks the highlighted group from the content's x, with ranges scaled by scrollMod.
            // Example: weapons width 600, scrollMod 2, shields anchoredPosition.x 700 and bonuses
            // anchoredPosition.x 1400. Group 0 covers x in (-300, 10], group 1 covers (-650,
            // -300], and group 2 covers [-1350, -650]. Outside these ranges the highlight keeps
            // its last value. The selectedIndex test keeps SetTitleSprites from running on every
            // frame.
            if (content.anchoredPosition.x <= 10 && content.anchoredPosition.x > -weapons.groupRect.sizeDelta.x / scrollMod && selectedIndex != 0)
            {
                SetTitleSprites(weapons);
                selectedIndex = 0;
            }
            else if (content.anchoredPosition.x <= -weapons.groupRect.sizeDelta.x / scrollMod && content.anchoredPosition.x > (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x) / scrollMod && selectedIndex != 1)
            {
                SetTitleSprites(shields);
                selectedIndex = 1;
            }
            else if (content.anchoredPosition.x <= (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x) / scrollMod && content.anchoredPosition.x >= (-weapons.groupRect.sizeDelta.x - shields.groupRect.anchoredPosition.x - bonuses.groupRect.anchoredPosition.x) / scrollMod && selectedIndex != 2)
            {
                SetTitleSprites(bonuses);
                selectedIndex = 2;
            }
            
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is ignored while the energy panel or the shop panel is active, so those
                // overlays handle the key and this menu stays as it is.
                if(energyBanner.energyPanel.gameObject.activeInHierarchy || shop.panelS.gameObject.activeInHierarchy)
                {
                    return;
                }
                // Escape works one layer at a time: an open side panel is closed first and the
                // menu stays open until the next press.
                if(rpOpened)
                {
                    CloseRP();
                    return;
                }
                // In the tutorial the menu can only be left through the path CloseUpgrades
                // prepares, so Escape does nothing here.
                if(SceneManager.GetActiveScene().name == "Tutorial_3.2")
                {
                    return;
                }
                CloseUpgrades();
            }
        }
        
        /// <summary>
        /// Matches groups by their titleImage reference. The group whose image is the same object
        /// gets the active sprite and every other group gets the inactive one.
        /// </summary>
        void SetTitleSprites(UpgradeMenuItem title)
        {
            for (int i = 0; i < allItems.Length; i++)
            {
                if (allItems[i].titleImage != title.titleImage)
                {
                    allItems[i].SetActiveSprite(false);
                }
                else
                {
                    allItems[i].SetActiveSprite(true);
                }
            }
        }

        /// <summary>
        /// Creates one button per weapon upgrade under the weapons group and gives each setting its
        /// global index. Weapons use 0 to count-1; for example 5 weapons take 0 to 4.
        /// </summary>
        void SetWeaponsIcons()
        {
            for (int i = 0; i < upgradeSettings.weaponUpgrades.Length; i++)
            {
                // This index is written onto the shared settings object, and SetRP compares it
                // with lastSelected to tell a new selection from a repeat tap.
                upgradeSettings.weaponUpgrades[i].index = i;
                var icon = Instantiate(weaponIcon, weapons.groupRect);
                var ic = icon.GetComponent<UpgradeIcon>();
                ic.SetIcon(upgradeSettings.weaponUpgrades[i].info.icon);
                var button = icon.GetComponent<Button>();
                if (!upgradeSettings.weaponUpgrades[i].info.disabled)
                {
                    // A per-iteration local is captured because the for variable i is one variable
                    // for the whole loop, and a lambda using it would see its final value.
                    WeaponUpgradeSetting entryData = upgradeSettings.weaponUpgrades[i];
                    button.onClick.AddListener(() =>
                    {
                        SetRP(entryData);
                    });
                }
                else
                {
                    button.interactable = false;
                }
                // In the tutorial only the first weapon stays clickable. Disabled entries stay
                // non-interactable either way.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2") 
                {
                    if(i != 0)
                    {
                        button.interactable = false;
                    }
                }
            }
        }
        void SetShieldIcons()
        {
            for (int i = 0; i < upgradeSettings.shieldUpgrades.Length; i++)
            {
                // Shield indices follow the weapons. With 5 weapons and 3 shields the shields get
                // 5, 6 and 7, so an index never repeats across groups.
                upgradeSettings.shieldUpgrades[i].index = i + upgradeSettings.weaponUpgrades.Length;
                var icon = Instantiate(weaponIcon, shields.groupRect);
                var ic = icon.GetComponent<UpgradeIcon>();
                ic.SetIcon(upgradeSettings.shieldUpgrades[i].info.icon);
                var button = icon.GetComponent<Button>();
                if (!upgradeSettings.shieldUpgrades[i].info.disabled)
                {
                    ShieldUpgradeSetting entryData = upgradeSettings.shieldUpgrades[i];
                    button.onClick.AddListener(() =>
                    {
                        SetRP(entryData);
                    });
                }
                else
                {
                    button.interactable = false;
                }
                // All shield icons are locked during the tutorial, whatever their disabled flag
                // says.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2") 
                {
                    button.interactable = false;
                }
            }
        }
        void SetBonusIcons()
        {
            for (int i = 0; i < upgradeSettings.bonusUpgrades.Length; i++)
            {
                // Bonus indices start after weapons and shields. With 5 weapons and 3 shields the
                // first bonus gets 8.
                upgradeSettings.bonusUpgrades[i].index = i + upgradeSettings.weaponUpgrades.Length + upgradeSettings.shieldUpgrades.Length;
                var icon = Instantiate(weaponIcon, bonuses.groupRect);
                var ic = icon.GetComponent<UpgradeIcon>();
                ic.SetIcon(upgradeSettings.bonusUpgrades[i].info.icon);
                var button = icon.GetComponent<Button>();
                if (!upgradeSettings.bonusUpgrades[i].info.disabled)
                {
                    BonusUpgradeSetting entryData = upgradeSettings.bonusUpgrades[i];
                    button.onClick.AddListener(() =>
                    {
                        SetRP(entryData);
                    });
                }
                else
                {
                    button.interactable = false;
                }
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2") 
                {
                    button.interactable = false;
                }
            }            
        }

        /// <summary>
        /// PointerDown entries let the group title react on press rather than on release. The three
        /// setters differ only in the group and the handler they wire.
        /// </summary>
        void SetWeaponsButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { WeaponsButton(); });
            weapons.titleButton.triggers.Add(entry);
        }
        void SetShieldButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { ShieldButton(); });
            shields.titleButton.triggers.Add(entry);
        }
        void SetBonusButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { BonusButton(); });
            bonuses.titleButton.triggers.Add(entry);
        }

        /// <summary>
        /// Switches the panel to its in-progress layout and hides every field row.
        /// SetUpgradingImages must run after this call, because it re-enables only the rows the
        /// current tier uses.
        /// </summary>
        void SetRPInfo(UpgradeMenuInfo info)
        {
            finished.SetActive(false);
            notFinished.SetActive(true);
            rpBG.sprite = notFinishedBG;
            upgradeName.text = info.GetShopName();
            icon.sprite = info.icon;
            iconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(info.icon);
            DisableIcons(upgradeFields);
        }

        /// <summary>
        /// Tier sprites show how many tiers are done. Tier 0 closes all three and tier 2 opens the
        /// first two. Tier 3 is never passed here, because SetRP shows the finished view instead.
        /// Example: level 3 of 10 shows "3/10" and a fill of 0.3. levelToEndTier must be positive
        /// for the fill ratio to make sense.
        /// </summary>
        void SetWeaponFill(float level, float levelToEndTier, float currentTier)
        {
            if(currentTier == 0)
            {
                tier1.sprite = closedTier;
                tier2.sprite = closedTier;
                tier3.sprite = closedTier;
            }
            else if(currentTier == 1)
            {
                tier1.sprite = openedTier;
                tier2.sprite = closedTier;
                tier3.sprite = closedTier;
            }
            else if(currentTier == 2)
            {
                tier1.sprite = openedTier;
                tier2.sprite = openedTier;
                tier3.sprite = closedTier;
            }

            levelText.text = level.ToString() + "/" + levelToEndTier.ToString();
            fillMeter.fillAmount = level / levelToEndTier;
        }

        /// <summary>
        /// Fills one row per field of the current tier with its sprite, new value, progress and
        /// description, then shows the row's parent. upgradeFields needs at least as many entries
        /// as the tier has fields. The other two overloads below do the same for bonuses and
        /// shields.
        /// </summary>
        void SetUpgradingImages(WeaponUpgradeSetting setting)
        {
            int currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            WeaponUpgradeTier dataToShow = upgradeSettings.GetTierData(setting.type, currentLevel);
            for (int i = 0; i < dataToShow.fields.Count; ++i)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(dataToShow.fields[i].field);
                // GetShopUpgradeValue runs twice with the same arguments, once for the value text
                // and once for the progress bar.
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).newValue.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).progress;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(dataToShow.fields[i].field);
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }
        void SetUpgradingImages(BonusUpgradeSetting setting)
        {
            int currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            BonusUpgradeTier dataToShow = upgradeSettings.GetTierData(setting.type, currentLevel);
            for (int i = 0; i < dataToShow.fields.Count; ++i)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(dataToShow.fields[i].field);
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).newValue.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).progress;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(dataToShow.fields[i].field);
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }
        void SetUpgradingImages(ShieldUpgradeSetting setting)
        {
            int currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            ShieldUpgradeTier dataToShow = upgradeSettings.GetTierData(setting.type, currentLevel);
            for (int i = 0; i < dataToShow.fields.Count; ++i)
            {
                upgradeFields[i].image.sprite = upgradeSettings.GetTypeImage(dataToShow.fields[i].field);
                upgradeFields[i].amount.text = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).newValue.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(dataToShow.fields[i].field, currentLevel).progress;
                upgradeFields[i].desc.text = upgradeSettings.GetTypeDesc(dataToShow.fields[i].field);
                upgradeFields[i].image.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Builds the finished view from tier1's field list, with values read at level argument 2.
        /// Rows are hidden first so only the fields in that list end up visible.
        /// </summary>
        void SetFinishedUpgradingImages(WeaponUpgradeSetting setting)
        {
            DisableIcons(finishedUpgradeFields);
            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);
            for (int i = 0; i < setting.tier1.fields.Count; ++i)
            {
                // GetComponentsInChildren includes the row's own Image at index 0, so index 1 is
                // the first child image, where the field sprite goes.
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).newValue.ToString();
                upgradeFields[i].progressBar.fillAmount = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).progress;
                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }
        void SetFinishedUpgradingImages(BonusUpgradeSetting setting)
        {
            DisableIcons(finishedUpgradeFields);
            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);
            for (int i = 0; i < setting.tier1.fields.Count; ++i)
            {
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).newValue.ToString();
                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }
        void SetFinishedUpgradingImages(ShieldUpgradeSetting setting)
        {
            DisableIcons(finishedUpgradeFields);
            finishedRPName.text = setting.info.GetShopName();
            finishedIcon.sprite = setting.info.icon;
            finishedIconEffect.GetComponent<SetGlowShaderTexture>().SetTexture(setting.info.icon);
            for (int i = 0; i < setting.tier1.fields.Count; ++i)
            {
                finishedUpgradeFields[i].GetComponentsInChildren<Image>()[1].sprite = upgradeSettings.GetTypeImage(setting.tier1.fields[i].field);
                finishedUpgradeFields[i].GetComponentInChildren<Text>().text = setting.GetShopUpgradeValue(setting.tier1.fields[i].field, 2).newValue.ToString();
                finishedUpgradeFields[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the parent of each field image, the same object SetUpgradingImages shows again.
        /// </summary>
        void DisableIcons(MenuUpgradeField[] images)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].image.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Finished rows are plain Images, so this overload hides the row objects themselves.
        /// </summary>
        void DisableIcons(Image[] images)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each overload sets the description for its field enum and passes the field's sprite to
        /// the shared animation.
        /// </summary>
        void ShowNewUpgrade(WeaponUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }
        void ShowNewUpgrade(BonusUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }
        void ShowNewUpgrade(ShieldUpgradeField field)
        {
            newUpDescription.text = upgradeSettings.GetTypeDesc(field);
            _ShowNewUpgrade(upgradeSettings.GetTypeImage(field));
        }
        /// <summary>
        /// Plays the new-field reveal. The tapes and the background fade in over bgTime, with the
        /// background stopping at 0.7 alpha. Then the icon scales to 1 over iconTime along
        /// scaleCurve and scales back to 0 with showTime as the second argument. Finally the tapes
        /// and background fade out and the background is deactivated. getNewTrigger is enabled for
        /// the whole sequence, and SkipNewUpgrade switches it off again.
        /// </summary>
        void _ShowNewUpgrade(Sprite sprite)
        {
            getNewTrigger.enabled = true;
            upgradedField.sprite = sprite;
            bgGetNew.gameObject.SetActive(true);
            // Alpha and scale are reset before the animations start, so every reveal begins from
            // an invisible state even if a previous one was cut short.
            bgGetNew.color = new Color(1, 1, 1, 0);
            iconGetNew.scale = 0;
            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].color = new Color(1, 1, 1, 0);
                tapeS[i].Animate(bgTime, () => { tapeS[i].color = Color.white; });
            }
            bgGetNew.Animate(bgTime, () =>
                {
                    bgGetNew.color = new Color(1, 1, 1, 0.7f);
                },
                () =>
                {
                    iconGetNew.Animate(iconTime, 0, scaleCurve, () =>
                    {
                        iconGetNew.scale = 1;
                    }, () => {
                        iconGetNew.Animate(iconTime, showTime, () =>
                        {
                            iconGetNew.scale = 0;
                        }, () =>
                        {
                            for (int i = 0; i < tapeS.Length; i++)
                            {
                                tapeS[i].Animate(bgTime, () => { tapeS[i].color = new Color(1, 1, 1, 0); });
                            }                            
                            bgGetNew.Animate(bgTime, () =>
                            {
                                bgGetNew.color = new Color(1, 1, 1, 0);
                            }, () => { bgGetNew.gameObject.SetActive(false);});
                        });
                    });
                });
        }

        

        /// <summary>
        /// Cuts the reveal short: cancels the running background and icon animations, then fades
        /// everything out over 0.1 seconds. The background is still deactivated at the end, as in
        /// the full sequence.
        /// </summary>
        public void SkipNewUpgrade()
        {
            getNewTrigger.enabled = false;
            if(bgGetNew.isAnimating)
            {
                bgGetNew.CancelAnimations();
            }
            if(iconGetNew.isAnimating)
            {
                iconGetNew.CancelAnimations();
            }

            bgGetNew.Animate(0.1f, () => {bgGetNew.color = new Color(1,1,1,0);}, ()=>{bgGetNew.gameObject.SetActive(false);} );
            iconGetNew.Animate(0.1f, () => {iconGetNew.scale = 0;} );

            for (int i = 0; i < tapeS.Length; i++)
            {
                tapeS[i].Animate(0.1f, () => { tapeS[i].color = new Color(1, 1, 1, 0); });
            }
            
        }

        /// <summary>
        /// Opens or refreshes the side panel for one weapon. If the panel was closed it slides in.
        /// If another entry was shown, the panel slides out and back in. The same entry refreshes
        /// in place, which is what the buy methods rely on. delay records whether a slide started,
        /// so ShowFinished can hold the icon pop until the slide ends.
        /// </summary>
        void SetRP(WeaponUpgradeSetting setting)
        {
            if(arrowShop != null)
            {
                arrowShop.SetActive(false);
            }
            AudioManager.instance.Click();
            bool delay = false;
            if(!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if(lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }
            // Stored before the content is filled, so the next tap on the same icon compares equal
            // and skips ResetRP.
            lastSelected = setting.index;
            var currentTier = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            var currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).level;
            // Tiers 0 to 2 show prices, the level bar and the buy buttons. Tier 3 or above shows
            // the finished view with no buy wiring.
            if (currentTier < 3)
            {
                SetRPInfo(setting.info);
                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                // Each tier has its own level target. For example, tier 1 measures the level
                // against tier2.levelsToEndTier.
                if(currentTier == 0)
                {
                    SetWeaponFill(currentLevel, setting.tier1.levelsToEndTier, currentTier);
                }
                else if(currentTier == 1)
                {
                    SetWeaponFill(currentLevel, setting.tier2.levelsToEndTier, currentTier);
                }
                else if(currentTier == 2)
                {
                    SetWeaponFill(currentLevel, setting.tier3.levelsToEndTier, currentTier);
                }                
                SetUpgradingImages(setting);
                // Listeners are cleared before one is added, so each press buys only for the
                // setting shown now and not for entries shown before.
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => { BuyCoinsButton(setting); });
                // In the tutorial the souls button is locked and keeps whatever listener it had.
                if(SceneManager.GetActiveScene().name != "Tutorial_3.2")
                {
                    buySoulsButton.onClick.RemoveAllListeners();
                    buySoulsButton.onClick.AddListener(() => { BuySoulsButton(setting); });
                }
                else
                {
                    buySoulsButton.interactable = false;
                }
            }
            else
            {
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }
        /// <summary>
        /// Same flow as the weapon overload, without the tutorial arrow and the tutorial lock on
        /// the souls button.
        /// </summary>
        void SetRP(ShieldUpgradeSetting setting)
        {
            AudioManager.instance.Click();
            bool delay = false;
            if(!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if(lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }
            lastSelected = setting.index;
            var currentTier = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            var currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).level;
            if (currentTier < 3)
            {
                SetRPInfo(setting.info);
                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                if(currentTier == 0)
                {
                    SetWeaponFill(currentLevel, setting.tier1.levelsToEndTier, currentTier);
                }
                else if(currentTier == 1)
                {
                    SetWeaponFill(currentLevel, setting.tier2.levelsToEndTier, currentTier);
                }
                else if(currentTier == 2)
                {
                    SetWeaponFill(currentLevel, setting.tier3.levelsToEndTier, currentTier);
                }                
                SetUpgradingImages(setting);
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => { BuyCoinsButton(setting); });
                buySoulsButton.onClick.RemoveAllListeners();
                buySoulsButton.onClick.AddListener(() => { BuySoulsButton(setting); });
            }
            else
            {
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }
        /// <summary>
        /// Same flow as the shield overload, for bonus settings.
        /// </summary>
        void SetRP(BonusUpgradeSetting setting)
        {
            AudioManager.instance.Click();
            bool delay = false;
            if(!rpOpened)
            {
                delay = true;
                OpenRP();
            }
            else if(lastSelected != setting.index)
            {
                delay = true;
                ResetRP();
            }
            lastSelected = setting.index;
            var currentTier = UpgradesData.Instance.GetUpgradeData(setting.type).currentTier;
            var currentLevel = UpgradesData.Instance.GetUpgradeData(setting.type).level;
            if (currentTier < 3)
            {
                SetRPInfo(setting.info);
                coinsText.text = setting.GetCoinPrice().ToString();
                soulsText.text = setting.GetSoulsPrice().ToString();

                if(currentTier == 0)
                {
                    SetWeaponFill(currentLevel, setting.tier1.levelsToEndTier, currentTier);
                }
                else if(currentTier == 1)
                {
                    SetWeaponFill(currentLevel, setting.tier2.levelsToEndTier, currentTier);
                }
                else if(currentTier == 2)
                {
                    SetWeaponFill(currentLevel, setting.tier3.levelsToEndTier, currentTier);
                }    
                SetUpgradingImages(setting);
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => { BuyCoinsButton(setting); });
                buySoulsButton.onClick.RemoveAllListeners();
                buySoulsButton.onClick.AddListener(() => { BuySoulsButton(setting); });
            }
            else
            {
                ShowFinished(delay);
                SetFinishedUpgradingImages(setting);
            }
        }
        /// <summary>
        /// Switches to the finished layout and pops the finished icon from scale 0 to 1 along
        /// scaleCurve. t is rpAnimTime only when the panel is also sliding, matching the slide's
        /// length.
        /// </summary>
        void ShowFinished(bool delay)
        {
            rpBG.sprite = finishedBG;
            finished.SetActive(true);
            notFinished.SetActive(false);

            float t = 0;
            if(delay)
            {
                t = rpAnimTime;
            }

            // The scale is reset after any running pop is cancelled, so quick taps between
            // finished entries restart the pop from 0.
            if(finishedIconS.isAnimating)
            {
                finishedIconS.CancelAnimations();
            }
            finishedIconS.scale = 0;
            finishedIconS.Animate(scaleAnimTime, t, scaleCurve, () => { finishedIconS.scale = 1;});
            finishedIconEffect.SetActive(true);
        }

        /// <summary>
        /// Slides the panel to rpStartX - width and shows the icon glow when the slide ends.
        /// </summary>
        void OpenRP()
        {
            if(rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }
            rightPanel.Animate(rpAnimTime, () => {rightPanel.position = new Vector2(rpStartX - rightPanel.width, rightPanel.y); }, ()=>{iconEffect.SetActive(true);});
            rpOpened = true;
        }

        /// <summary>
        /// Splits rpAnimTime in two: half to slide out to rpStartX, where the glow is hidden, and
        /// half to slide back in, where it is shown again. The content swap happens while the panel
        /// is out.
        /// </summary>
        void ResetRP()
        {
            if(rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }
            rightPanel.Animate(rpAnimTime / 2, () => {rightPanel.position = new Vector2(rpStartX, rightPanel.y); }, () => {iconEffect.SetActive(false); rightPanel.Animate(rpAnimTime / 2, () => {rightPanel.position = new Vector2(rpStartX - rightPanel.width, rightPanel.y); }, ()=>{iconEffect.SetActive(true);});});
            rpOpened = true;
        }

        /// <summary>
        /// Slides the panel back to rpStartX and hides both glow effects at the end. This method
        /// plays a click too, and CloseUpgrades adds its own back sound on top.
        /// </summary>
        void CloseRP()
        {
            AudioManager.instance.Click();
            if(rightPanel.isAnimating)
            {
                rightPanel.CancelAnimations();
            }
            rightPanel.Animate(rpAnimTime, () => {rightPanel.position = new Vector2(rpStartX, rightPanel.y); }, () => {iconEffect.SetActive(false); finishedIconEffect.SetActive(false);});
            rpOpened = false;
        }

        void CloseRPButton()
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { CloseRP(); });
            // Existing triggers are cleared so the close control carries only this one PointerDown
            // entry.
            close.triggers.Clear();
            close.triggers.Add(entry);
        }

        void WeaponsButton()
        {
            // Stopping the running coroutines keeps an earlier MoveContent from fighting over the
            // content position with the new one.
            StopAllCoroutines();
            StartCoroutine(MoveContent(0));
        }

        void ShieldButton()
        {
            StopAllCoroutines();
            // Targets the shields midpoint, measured from the content start with one spacing,
            // under the viewport centre. Example: weapons 600, shields 400, spacing 20, viewport
            // 800 gives -(600 + 200 + 20) + 400 = -420.
            StartCoroutine(MoveContent(-(weapons.groupRect.sizeDelta.x + shields.groupRect.sizeDelta.x / 2 + horGroup.spacing) + viewPort.rect.width / 2));
        }

        void BonusButton()
        {
            StopAllCoroutines();
            // Aligns the end of the bonuses group with the viewport's right edge. Example: 600,
            // 400 and 500 wide with spacing 20 and viewport 800 gives -(1540) + 800 = -740.
            StartCoroutine(MoveContent(-(weapons.groupRect.sizeDelta.x + shields.groupRect.sizeDelta.x + bonuses.groupRect.sizeDelta.x + horGroup.spacing * 2) + viewPort.rect.width));
        }


        /// <summary>
        /// On enough coins it works out the balance left for analytics, plays the spend animation
        /// with a negative amount, upgrades, refreshes the panel and shows the gained field.
        /// Otherwise it opens the bank banner and plays the no-coins sound. coinsLeft is taken
        /// before the animation call, so it does not depend on when that call changes Points.
        /// </summary>
        void BuyCoinsButton(WeaponUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();

                int coinsLeft = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();
                coins.AddCoinsAnimation(-data.GetCoinPrice());
                int field;
                // Upgrade reports the gained field as an int through the out parameter, and it is
                // cast to this group's field enum for the reveal.
                UpgradesData.Instance.Upgrade(data.type, out field);
                // SetRP runs after Upgrade so the panel shows the new tier. An upgrade that
                // reaches tier 3 switches to the finished view here.
                SetRP(data);
                ShowNewUpgrade((WeaponUpgradeField)field);
                // In the tutorial one purchase ends the buy step: it logs the step, moves the
                // arrows, locks the buy button and shows the close control's image.
                if (SceneManager.GetActiveScene().name == "Tutorial_3.2") 
                {
                    AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(24);
                    FindObjectOfType<Tutorial32Arrows>().ChangeArrows();
                    buyButton.interactable = false;
                    close.GetComponent<Image>().enabled = true;
                }
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), coinsLeft, PlayerGlobalSettings.Instance.Souls, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
                return;
            }
            MiniBank.instance?.OpenBanner();
            AudioManager.instance.NoCoins();
        }
        /// <summary>
        /// Souls version of the purchase. It logs the current coins together with the souls left.
        /// </summary>
        void BuySoulsButton(WeaponUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance.Click();

                int soulsLeft = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice());
                int field;
                UpgradesData.Instance.Upgrade(data.type, out field);
                SetRP(data);
                ShowNewUpgrade((WeaponUpgradeField)field);
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, soulsLeft, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
            }
        }

        /// <summary>
        /// Bonus coin purchase, same flow as the weapon one without the tutorial step. Failure
        /// plays the not-enough-coins clip.
        /// </summary>
        void BuyCoinsButton(BonusUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();

                int coinsLeft = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();

                coins.AddCoinsAnimation(-data.GetCoinPrice());
                int field;
                UpgradesData.Instance.Upgrade(data.type, out field);
                SetRP(data);
                ShowNewUpgrade((BonusUpgradeField)field);
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), coinsLeft, PlayerGlobalSettings.Instance.Souls, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
                return;
            }
            MiniBank.instance?.OpenBanner();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughtCoins);
        }
        /// <summary>
        /// Bonus souls purchase, mirroring the weapon souls flow.
        /// </summary>
        void BuySoulsButton(BonusUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance?.Click();
                
                int soulsLeft = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice());
                int field;
                UpgradesData.Instance.Upgrade(data.type, out field);
                SetRP(data);
                ShowNewUpgrade((BonusUpgradeField)field);
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, soulsLeft, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
                return;
            }
            MiniBank.instance?.OpenBanner();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
        }

        /// <summary>
        /// Shield coin purchase, same flow as the bonus coin purchase.
        /// </summary>
        void BuyCoinsButton(ShieldUpgradeSetting data)
        {
            if (PlayerGlobalSettings.Instance.Points >= data.GetCoinPrice())
            {
                AudioManager.instance?.Click();

                int coinsLeft = PlayerGlobalSettings.Instance.Points - data.GetCoinPrice();
                coins.AddCoinsAnimation(-data.GetCoinPrice());
                int field;
                UpgradesData.Instance.Upgrade(data.type, out field);
                SetRP(data);
                ShowNewUpgrade((ShieldUpgradeField)field);
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), coinsLeft, PlayerGlobalSettings.Instance.Souls, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
                return;
            }
            MiniBank.instance?.OpenBanner();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughtCoins);
        }
        /// <summary>
        /// Shield souls purchase, same flow as the bonus souls purchase.
        /// </summary>
        void BuySoulsButton(ShieldUpgradeSetting data)
        {            
            if (PlayerGlobalSettings.Instance.Souls >= data.GetSoulsPrice())
            {
                AudioManager.instance?.Click();
                
                int soulsLeft = PlayerGlobalSettings.Instance.Souls - data.GetSoulsPrice();
                souls.AddSoulsAnimation(-data.GetSoulsPrice());
                int field;
                UpgradesData.Instance.Upgrade(data.type, out field);
                SetRP(data);
                ShowNewUpgrade((ShieldUpgradeField)field);
                var currentTier = UpgradesData.Instance.GetUpgradeData(data.type).currentTier;
                AnalyticsModuleManager.instance?.devToDev.LogUpgradePurchase(data.type.ToString(), PlayerGlobalSettings.Instance.Points, soulsLeft, currentTier);
                AnalyticsModuleManager.instance?.devToDev.IncrementUpgrades();
                return;
            }
            MiniBank.instance?.OpenBanner();
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
        }


        /// <summary>
        /// Moves the content's x from its current value to endPos over moveTime seconds, one step
        /// per frame. Mathf.Lerp clamps its factor to 1, so the final frame lands exactly on endPos
        /// even when time overshoots. Example: moveTime 0.5 at 0.1s frames gives factors 0.2, 0.4
        /// and so on up to 1. y keeps its value from the start of the move.
        /// </summary>
        IEnumerator MoveContent(float endPos)
        {
            AudioManager.instance?.Click();
            float time = 0;
            float startX = content.anchoredPosition.x;
            Vector2 contentPos = content.anchoredPosition;
            while (time < 1)
            {
                time += Time.deltaTime / moveTime;
                contentPos.x = Mathf.Lerp(startX, endPos, time);
                content.anchoredPosition = contentPos;
                yield return null;
            }
        }

        /// <summary>
        /// Closed y of the menu, set once in Start and used by OpenUpgrades and CloseUpgrades.
        /// </summary>
        float menuSstartY;


    }
}
