/*
 * Picks the first scene one frame after start. Players with fewer than two finished tutorials, or
 * a CustomMenu value below five, get all saved data cleared and reloaded and GDPR marked as
 * accepted, then go to "Tutorial 1". All other players go to "Menu". Either scene load waits until
 * analyticsLoaded and Gdpr are both true.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class SceneSelector : MonoBehaviour
{
    public GDPR gdpr;

    internal bool analyticsLoaded;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        SelectScene();
    }

    internal void SelectScene()
    {
        if (PlayerGlobalSettings.Instance.TutorialsFinished < 2 || PlayerGlobalSettings.Instance.CustomMenu < 5)
        {
            PlayerGlobalSettings.Instance.CustomMenu=0;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            GlobalController.instance.ClearPersistentData();
            Ragdoll.Upgrades.UpgradesData.Instance.ClearData();
            GlobalController.instance.LoadAllData();
            PlayerGlobalSettings.Instance.Load();
            Ragdoll.Upgrades.UpgradesData.Instance.Load();
            DailyQuestData.Instance.Load();
            GGManager.Log("SelectScene");

            PlayerGlobalSettings.Instance.Gdpr = true;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            StartCoroutine(LoadScene("Tutorial 1"));
        }
        else
        {
            StartCoroutine(LoadScene("Menu"));
        }
    }
    IEnumerator LoadScene(string sceneName)
    {
        // Checks once every physics step; if either flag never becomes true, no scene is loaded.
        while (!analyticsLoaded|| !PlayerGlobalSettings.Instance.Gdpr)
        {
            yield return new WaitForFixedUpdate();
        }
        SceneManager.LoadScene(sceneName);
    }
}
