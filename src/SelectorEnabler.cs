/*
 * Once the consent flag is set at start, turns on a set of menu objects one second later. It then
 * marks the scene selector's analytics as loaded and asks Chartboost to cache an interstitial.
 */
using ChartboostSDK;
using UnityEngine;

public class SelectorEnabler : MonoBehaviour
{
    public SceneSelector selector;
    [SerializeField]
    private GameObject[] objects;

    private void Start()
    {
        if (PlayerGlobalSettings.Instance.Gdpr)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        // Invoke finds the method by name. Renaming Activate without updating this string means
        // the objects never appear.
        Invoke("Activate", 1.0f);
    }

    public void Activate()
    {
        foreach(var go in objects)
        {
            go.SetActive(true);
        }
        selector.analyticsLoaded = true;
        Chartboost.cacheInterstitial(CBLocation.Default);
    }
}
