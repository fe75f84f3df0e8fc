/*
 * Runs the level-pack selection panel for four packs. Each entry shows either buy buttons or an
 * opened state, based on whether PlayerGlobalSettings.OpenedPacks holds its type as an int. Buying
 * with coins or souls checks the balance, adds the pack, passes the negated price to the matching
 * handler's animation, and switches the entry to its select button. Selecting saves settings and
 * sets the main select button's sprite. Opening and closing the panel also hides and shows the
 * GameSettingsMenu side buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class PackSelect : MonoBehaviour
    {
        public GameObject blocker;

        public float scaleTime;

        public SLayout selectPanel;
        public Button selectButton;

        public ButtonSetup asia;
        public ButtonSetup city;
        public ButtonSetup fantasy;
        public ButtonSetup space;

        /// <summary>
        /// Fixed order of the four entries, built in Start and reused by ShowPanel, ClosePanel and
        /// UpdateSelected.
        /// </summary>
        List<ButtonSetup> butList;

        private GameSettingsMenu gameSettingsMenu;

        private void Start()
        {
            gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();

            butList = new List<ButtonSetup>();
            butList.Add(asia);
            butList.Add(city);
            butList.Add(fantasy);
            butList.Add(space);

            foreach (var bS in butList)
            {
                SetStartButtonState(bS);
            }

            selectPanel.scale = 0f;
            selectPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Writes both prices every time. Removing all listeners before adding the buy handlers
        /// keeps repeated ShowPanel calls from stacking duplicate handlers. Opened packs only hide
        /// the buy buttons; their select button and selected text are left as they are.
        /// </summary>
        private void SetStartButtonState(ButtonSetup buttons)
        {
            SetPrice(buttons.buyCoinsButton.gameObject, buttons.coinsPrice);
            SetPrice(buttons.buySoulsButton.gameObject, buttons.soulsPrice);

            if (PlayerGlobalSettings.Instance.OpenedPacks.Contains((int)buttons.type))
            {
                buttons.buttonImage.sprite = buttons.openSprite;
                buttons.buyCoinsButton.gameObject.SetActive(false);
                buttons.buySoulsButton.gameObject.SetActive(false);
            }
            else
            {
                buttons.buttonImage.sprite = buttons.closedSprite;
                buttons.buyCoinsButton.gameObject.SetActive(true);
                buttons.buySoulsButton.gameObject.SetActive(true);
                buttons.selectButton.gameObject.SetActive(false);
                buttons.selectedText.gameObject.SetActive(false);
                buttons.buyCoinsButton.onClick.RemoveAllListeners();
                buttons.buyCoinsButton.onClick.AddListener(delegate
                {
                    BuyCoins(buttons);
                });

                buttons.buySoulsButton.onClick.RemoveAllListeners();
                buttons.buySoulsButton.onClick.AddListener(delegate
                {
                    BuySouls(buttons);
                });
            }

        }

        private void SetPrice(GameObject go, int price)
        {
            // Uses the first Text under the object, including inactive children.
            go.GetComponentInChildren<Text>(true).text = price.ToString();
        }

        public void ShowPanel()
        {
            if (gameSettingsMenu != null) { gameSettingsMenu.HideButtons(); }
            AudioManager.instance.Click();
            blocker.SetActive(true);
            selectPanel.gameObject.SetActive(true);
            // The panel is activated before its scale animation starts. Button states are
            // refreshed after the animation starts, so prices and sprites update while it opens.
            selectPanel.Animate(scaleTime, new Action(() =>
            {
                selectPanel.scale = 1f;
            }));

            foreach (var bS in butList)
            {
                SetStartButtonState(bS);
            }
        }

        public void ClosePanel()
        {
            if (gameSettingsMenu != null) { gameSettingsMenu.ShowButtons(); }
            AudioManager.instance.BackButton();
            selectPanel.Animate(scaleTime, new Action(() =>
            {
                selectPanel.scale = 0f;
            }), new Action(() =>
            {
                selectPanel.gameObject.SetActive(false);
                blocker.SetActive(false);
            }));

            // Stops each entry's animator and particles, which ChangeButtons enables after a
            // purchase.
            foreach (var bS in butList)
            {
                bS.anim.enabled = false;
                bS.particles.SetActive(false);
            }
        }

        private void BuyCoins(ButtonSetup buttons)
        {
            AudioManager.instance.Click();

            var cHandler = FindObjectOfType<CoinsHandler>();

            // Nothing happens below the price except the click sound. For example, with 500 points
            // and a price of 300, the pack is added and -300 goes to the coins animation.
            if (PlayerGlobalSettings.Instance.Points >= buttons.coinsPrice)
            {
                PlayerGlobalSettings.Instance.OpenedPacks.Add((int)buttons.type);

                cHandler.AddCoinsAnimation(-buttons.coinsPrice, true);

                ChangeButtons(buttons);
            }
        }

        private void BuySouls(ButtonSetup buttons)
        {
            AudioManager.instance.Click();

            var sHandler = FindObjectOfType<SoulsHandler>();

            if (PlayerGlobalSettings.Instance.Souls >= buttons.soulsPrice)
            {
                PlayerGlobalSettings.Instance.OpenedPacks.Add((int)buttons.type);

                sHandler.AddSoulsAnimation(-buttons.soulsPrice, true);

                ChangeButtons(buttons);
            }
        }

        private void ChangeButtons(ButtonSetup buttons)
        {
            buttons.anim.enabled = true;
            buttons.buttonImage.sprite = buttons.openSprite;
            buttons.buyCoinsButton.gameObject.SetActive(false);
            buttons.buySoulsButton.gameObject.SetActive(false);
            buttons.selectButton.gameObject.SetActive(true);
            // This listener is added without clearing old ones first.
            buttons.selectButton.onClick.AddListener(delegate
            {
                SetSelectButton(buttons);
            });
        }

        private void SetSelectButton(ButtonSetup buttons)
        {
            AudioManager.instance.Click();

            // Saves the settings to disk before changing the sprite.
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            SetButtonImage(buttons.type);

            UpdateSelected();
        }

        private void UpdateSelected()
        {
            foreach (var bS in butList)
            {
                PlayerGlobalSettings.Instance.OpenedPacks.Contains((int)bS.type);
            }
        }

        /// <summary>
        /// The start flag suppresses the select sound. Without a selectButton nothing happens, and
        /// the sound does not play either. A type outside the four cases leaves the sprite
        /// unchanged.
        /// </summary>
        private void SetButtonImage(LevelPackType packType, bool start = false)
        {
            if (selectButton != null)
            {
                if (!start) AudioManager.instance.Select();

                switch (packType)
                {
                    case LevelPackType.Asia:
                        selectButton.image.sprite = asia.selectButtonSprite;
                        break;
                    case LevelPackType.City:
                        selectButton.image.sprite = city.selectButtonSprite;
                        break;
                    case LevelPackType.Fantasy:
                        selectButton.image.sprite = fantasy.selectButtonSprite;
                        break;
                    case LevelPackType.Space:
                        selectButton.image.sprite = space.selectButtonSprite;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Cancels any panel animation still running so it does not continue while the object is
        /// disabled.
        /// </summary>
        private void OnDisable()
        {
            if (selectPanel.isAnimating)
            {
                selectPanel.CancelAnimations();
            }
        }
    }
