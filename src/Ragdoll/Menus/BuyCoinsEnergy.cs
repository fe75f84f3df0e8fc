/*
 * Energy shop panel: three configured buttons buy energy with coins, souls or a rewarded video.
 * SetButtons writes prices and amounts into the texts and rebinds each click to the matching
 * purchase, and SetAllButtons reruns this after each purchase so buttons become non-interactable
 * once energy reaches 5. OpenEnergy and CloseEnergy scale the panel in and out while toggling an
 * input blocker and the settings menu's buttons. Start must find the coin, soul and energy
 * handlers before any purchase runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menus
{
    /// <summary>
    /// The int fields are the actual price and amount; the Text fields only display them.
    /// </summary>
    [Serializable]
    public class BuyEnergyButtonSetup
    {
        public Text energyAmount;
        public Text price;
        public BuyEnergyButtonType type;
        public Button buyButton;

        public int priceInt;
        public int energyAmountInt;
    }

    public class BuyCoinsEnergy : MonoBehaviour
    {
        public GameObject blocker;
        public SLayout energyPanel;

        public float scaleTime;

        public Animator bloodAnim;

        public ParticleSystem[] energyAdd;

        public BuyEnergyButtonSetup left;
        public BuyEnergyButtonSetup middle;
        public BuyEnergyButtonSetup right;

        CoinsHandler coins;
        SoulsHandler souls;
        EnergyHandler energy;

        GameSettingsMenu gameSettingsMenu;

        // Start is called before the first frame update
        void Start()
        {
            coins = FindObjectOfType<CoinsHandler>();
            energy = FindObjectOfType<EnergyHandler>();
            souls = FindObjectOfType<SoulsHandler>();

            gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();

            SetAllButtons();

            // The panel starts hidden at scale 0, so the first open grows it from nothing.
            if (energyPanel != null)
            {
                energyPanel.scale = 0;
                energyPanel.gameObject.SetActive(false);
            }

            blocker.SetActive(false);
        }

        internal void SetAllButtons()
        {
            SetButtons(left);
            SetButtons(right);
            SetButtons(middle);
        }

        private void SetButtons(BuyEnergyButtonSetup buttons)
        {
            if (buttons.price != null)
            {
                buttons.price.text = buttons.priceInt.ToString();
            }

            if (buttons.energyAmount != null)
            {
                buttons.energyAmount.text = buttons.energyAmountInt.ToString();
            }

            // Old listeners are removed first so repeated calls do not stack purchases on one
            // click; the lambdas read the amounts from the setup object at click time.
            buttons.buyButton.onClick.RemoveAllListeners();
            switch (buttons.type)
            {
                case BuyEnergyButtonType.coins:
                    buttons.buyButton.onClick.AddListener(() =>
                    {
                        BuyEnergyByCoins(buttons.energyAmountInt, buttons.priceInt);
                    });
                    break;
                case BuyEnergyButtonType.souls:
                    buttons.buyButton.onClick.AddListener(() =>
                    {
                        BuyEnergyBySouls(buttons.energyAmountInt, buttons.priceInt);
                    });
                    break;
                case BuyEnergyButtonType.video:
                    buttons.buyButton.onClick.AddListener(() =>
                    {
                        BuyEnergyByVideo(buttons.energyAmountInt);
                    });
                    break;
                default:
                    break;
            }

            if (PlayerGlobalSettings.Instance.Energy >= 5)
            {
                buttons.buyButton.interactable = false;
            }
        }

        public void OpenEnergy()
        {
            // Does nothing until CustomMenu is at least 4; the no-internet notice shows whenever
            // the PlayFab client is not logged in.
            if (PlayerGlobalSettings.Instance.CustomMenu < 4) return;
            if (PlayFab.PlayFabClientAPI.IsClientLoggedIn()) energy.noInternet.SetActive(false);
            else energy.noInternet.SetActive(true);
            OpenPanel(energyPanel);
            SetBloodAnim();
        }
        public void CloseEnergy()
        {
            ClosePanel(energyPanel);
        }
        private void OpenPanel(SLayout panel)
        {
            if (gameSettingsMenu != null)
            {
                gameSettingsMenu.HideButtons();
            }
            

            AudioManager.instance.Click();

            panel.gameObject.SetActive(true);
            // Scales the panel to 1 over scaleTime; the blocker goes on at once.
            panel.Animate(scaleTime, 
                () =>
                {
                    panel.scale = 1;
                }, null);

            blocker.SetActive(true);
        }

        private void ClosePanel(SLayout panel)
        {
            // Settings buttons are shown again even when the panel is already closed, since this
            // runs before the active check.
            if (gameSettingsMenu != null)
            {
                gameSettingsMenu.ShowButtons();
            }
            

            if (!panel.gameObject.activeSelf)
                return;

            AudioManager.instance.BackButton();

            // Panel and blocker are only deactivated in the completion callback, after the shrink
            // ends.
            panel.Animate(scaleTime,
                () =>
                {
                    panel.scale = 0;
                }, () =>
                {
                    panel.gameObject.SetActive(false);
                    blocker.SetActive(false);
                });
        }

        void BuyEnergyByCoins(int energyToBuy, int price)
        {
            if (PlayerGlobalSettings.Instance.Energy >= 5) return;

            // Passes when the balance covers the price exactly: 100 points at price 100 leaves 0.
            // The price goes to AddCoinsAnimation as a negative amount.
            if (PlayerGlobalSettings.Instance.Points - price >= 0)
            {
                AudioManager.instance.Click();
                coins.AddCoinsAnimation(-price, true);
                energy.AddEnergyFixed(energyToBuy);
                SetBloodAnim();
                PlayParticles();
            }
            else
            {
                AudioManager.instance.NoCoins();
                // Without funds, a sound plays and the mini bank banner opens if one exists.
                MiniBank.instance?.OpenBanner();
            }

            // Refreshes every button, disabling them if this purchase filled energy.
            SetAllButtons();
        }

        void BuyEnergyBySouls(int energyToBuy, int price)
        {
            if (PlayerGlobalSettings.Instance.Energy >= 5) return;
            if (PlayerGlobalSettings.Instance.Souls - price >= 0)
            {
                AudioManager.instance.Click();
                souls.AddSoulsAnimation(-price, true);
                energy.AddEnergyFixed(energyToBuy);
                SetBloodAnim();
                PlayParticles();
            }
            else
            {
                MiniBank.instance?.OpenBanner();
                AudioManager.instance.NoSouls();
            }

            SetAllButtons();
        }
        
        void BuyEnergyByVideo(int energyToAdd)
        {
            // Energy is only granted in the reward callback handed to the ad system.
            Action videoAds = () => { _BuyEnergyByVideo(energyToAdd); };
            AdsModel.Instance.ShowVideoForReward(videoAds);
        }
        void _BuyEnergyByVideo(int energyToAdd)
        {
            energy.AddEnergyFixed(energyToAdd);

            SetAllButtons();
        }

        public void ClosePanelBgButton()
        {
            if ((energyPanel != null) && energyPanel.gameObject.activeInHierarchy)
            {
                CloseEnergy();
            }
        }

        public void SetBloodAnim()
        {
            // The full flag is only updated while the animator's object is active.
            if (bloodAnim.gameObject.activeInHierarchy)
                bloodAnim.SetBool("full", PlayerGlobalSettings.Instance.Energy >= 5);
        }

        void PlayParticles()
        {
            foreach (var eParticle in energyAdd)
            {
                if (eParticle.gameObject.activeInHierarchy)
                {
                    // A playing system is stopped first so Play restarts it from the beginning.
                    if (eParticle.isPlaying)
                    {
                        eParticle.Stop();
                    }
                    eParticle.Play();
                }
                    
            }
        }

        // Update is called once per frame
        void Update()
        {
            // ClosePanel returns early when the panel is not open.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseEnergy();
            }
        }

        private void OnDisable()
        {
            // Stops a scale animation still running when this component is disabled.
            if (energyPanel != null && energyPanel.isAnimating)
            {
                energyPanel.CancelAnimations();
            }
        }
    }
}
