/*
 * The consent popup of the boot scene. It shows until the player has agreed once; agreeing stores
 * the consent and lets the scene selector go on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GDPR : MonoBehaviour
{
    public GameObject popup;
    public Button acceptButton;

    private void Start()
    {
        popup.SetActive(!PlayerGlobalSettings.Instance.Gdpr);
        acceptButton.onClick.AddListener(Accept);
    }

    public void Accept()
    {
        PlayerGlobalSettings.Instance.Gdpr = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        popup.SetActive(false);
        FindObjectOfType<SelectorEnabler>().Initialize();
    }
}
