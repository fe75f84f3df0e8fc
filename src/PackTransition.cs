/*
 * Offers the starter pack, and later the master pack, until each is bought. The starter offer
 * begins when the menu tutorial ends, the master offer three days after the first game; the
 * master offer replaces the starter one. Show/Hide switch the pack's menu button, which opens the
 * offer; the Show*Banner methods open it from code (firstTime records the start of the offer).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PackTransition : MonoBehaviour
{
    public Pack starter;
    public Pack master;
    public Button starterButton;
    public Button masterButton;

    private void Start()
    {
        starterButton.onClick.AddListener(() => ShowStarterBanner());
        masterButton.onClick.AddListener(() => ShowMasterBanner(false));
    }

    public bool IsStarter()
    {
        PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
        return settings.IsStarterShowed && !settings.IsStarterPurchased && !settings.IsMasterShowed;
    }

    public bool IsMaster()
    {
        PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
        return settings.IsMasterShowed && !settings.IsMasterPurchased;
    }

    public void ShowStarter()
    {
        starterButton.gameObject.SetActive(true);
    }

    public void HideStarter()
    {
        starterButton.gameObject.SetActive(false);
    }

    public void ShowMaster()
    {
        masterButton.gameObject.SetActive(true);
    }

    public void HideMaster()
    {
        masterButton.gameObject.SetActive(false);
    }

    public void ShowStarterBanner(bool firstTime = false)
    {
        if (firstTime)
        {
            PlayerGlobalSettings.Instance.IsStarterShowed = true;
            PlayerGlobalSettings.Instance.starterPackStart = DateTime.Now;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }
        starter.banner.SetActive(true);
    }

    public void ShowMasterBanner(bool firstTime)
    {
        if (firstTime)
        {
            PlayerGlobalSettings.Instance.IsMasterShowed = true;
            PlayerGlobalSettings.Instance.masterPackStart = DateTime.Now;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }
        master.banner.SetActive(true);
    }
}
