/*
 * Runs the real-money shop panel and grants purchases that arrive as Product callbacks. Each Buy
 * method logs, reports the purchase to analytics and plays a souls animation for the product's
 * payout quantity. Some also switch off ads or add premium time, saving the player settings after
 * each change. Opening and closing slide the panel with SLayout between startY and a position
 * offset by the panel width, and Escape or lost connectivity close it.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RealMoneyShop : MonoBehaviour {
    public float animTime;
    public SLayout panelS;
    float startY;
    SoulsHandler soulsHandler;
    GameSettingsMenu gameSettingsMenu;

    #region Purchase Buttons
    [SerializeField]
    private IAPButton[] iappbuttons;
    #endregion

    void Start() {
        soulsHandler = FindObjectOfType<SoulsHandler>();
        gameSettingsMenu = FindObjectOfType<GameSettingsMenu>();
        // Remembers the open position, then moves the panel off by its width and hides it, so
        // OpenShop starts from the closed position.
        startY = panelS.position.y;
        panelS.position += new Vector2(0, panelS.width);
        panelS.gameObject.SetActive(false);
    }

    public void BuySouls(Product product) {
        GGManager.Log("RealMoneyShop BuySouls:" + product.definition.id);
        ShopAnalytics(product);
        // The payout quantity is cast to int, dropping any fraction.
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
    }

    public void BuySoulsAndNoAds(Product product) {
        GGManager.Log("RealMoneyShop BuySoulsAndNoAds:" + product.definition.id);
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    public void BuySoulsNoAdsPremiumWeek(Product product) {
        GGManager.Log("RealMoneyShop BuySoulsNoAdsPremiumWeek:" + product.definition.id);
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        BuyPremium(false);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    public void BuySoulsNoAdsPremiumMonth(Product product) {
        GGManager.Log("RealMoneyShop BuySoulsNoAdsPremiumMonth:" + product.definition.id);
        ShopAnalytics(product);
        soulsHandler.AddSoulsAnimation((int)product.definition.payout.quantity, false);
        BuyPremium(true);
        PlayerGlobalSettings.Instance.NoAds = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    void BuyPremium(bool month) {
        GGManager.Log("RealMoneyShop BuyPremium:" + month);
        int days = month ? 30 : 7;
        // Active premium is extended from its current end; otherwise the period starts at network
        // time. A monthly buy with three days left ends 33 days out.
        if (PlayerGlobalSettings.Instance.Premium) {
            PlayerGlobalSettings.Instance.PremiumTime = PlayerGlobalSettings.Instance.PremiumTime.AddDays(days);
        } else {
            PlayerGlobalSettings.Instance.PremiumTime = TimeManager.NtpTime().AddDays(days);
        }
        PlayerGlobalSettings.Instance.Premium = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    void ShopAnalytics(Product product) {
        var analytics = AnalyticsModuleManager.instance;
        if (analytics == null) return;
        analytics.devToDev.LogIAP(product.transactionID, product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
    }

    public void OpenShop() {
        // The shop stays shut until CustomMenu reaches 5.
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) return;

        var m_GlobalSettings = AudioManager.instance;
        if (m_GlobalSettings != null) {
            m_GlobalSettings.Click();
        }
        var analytics = AnalyticsModuleManager.instance;
        if (analytics != null) {
            analytics.devToDev.LogEnterShop();
        }

        panelS.gameObject.SetActive(true);
        // A slide still running is cancelled first, so this slide replaces it.
        if (panelS.isAnimating)
            panelS.CancelAnimations();
        panelS.Animate(animTime, () => {
            panelS.position = new Vector2(panelS.position.x, startY);
        }, null);
    }
    public void CloseShop() {
        // Returning when hidden keeps Escape presses in Update from clicking or animating a closed
        // shop.
        if (!panelS.gameObject.activeSelf)
            return;

        var m_GlobalSettings = AudioManager.instance;
        if (m_GlobalSettings != null) {
            m_GlobalSettings.Click();
        }

        if (panelS.isAnimating)
            panelS.CancelAnimations();
        panelS.Animate(animTime, () => {
            panelS.position = new Vector2(panelS.position.x, startY + panelS.width);
        }, () => {
            // The panel is deactivated only when the slide completes.
            panelS.gameObject.SetActive(false);
        });
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseShop();
    }

    public void CheckInternet() {
        // Acts only when there is no network at all: it closes the shop and, if a settings menu
        // was found at start, shows its no-internet screen.
        if (Application.internetReachability != NetworkReachability.NotReachable) return;
        CloseShop();
        if (gameSettingsMenu == null) return;
        gameSettingsMenu.OpenNoInternet();
    }
}
