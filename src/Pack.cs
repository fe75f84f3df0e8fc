/*
 * One offer banner, the starter or the master pack. A completed purchase marks the pack bought in
 * the player settings, pays out its souls, closes the banner and tells the listeners of onBuyPack.
 * The purchase button reports to Buy; with no store on this machine it never completes.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Pack : MonoBehaviour
{
    public GameObject banner;
    [SerializeField] internal PackType type;

    internal static event OnBuyPack onBuyPack;

    public void Buy(Product product)
    {
        GGManager.Log("Pack Buy:" + product.definition.id);
        if (type == PackType.Starter)
            PlayerGlobalSettings.Instance.IsStarterPurchased = true;
        else
            PlayerGlobalSettings.Instance.IsMasterPurchased = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();

        SoulsHandler souls = FindObjectOfType<SoulsHandler>();
        if (souls != null)
            souls.AddSoulsAnimation((int)product.definition.payout.quantity, false);

        Close();
        onBuyPack?.Invoke();
    }

    public void Close()
    {
        banner.SetActive(false);
    }
}
