/*
 * The bank offer shown when the player has too few coins or souls: it opens the real-money shop of
 * the scene, if there is one.
 */
using UnityEngine;

public class MiniBank : MonoBehaviour
{
    public static MiniBank instance;

    public RealMoneyShop shop;

    private void Awake()
    {
        instance = this;
    }

    public void OpenBanner()
    {
        if (shop == null)
            shop = FindObjectOfType<RealMoneyShop>();
        if (shop != null)
            shop.OpenShop();
    }
}
