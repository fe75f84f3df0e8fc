/*
 * Logs tutorial steps tied to taking the gun, by scene: step 6 at start and 7 on pickup in
 * "Tutorial 2", and step 3 on pickup in "Tutorial 1". At start it also swaps the labels "take",
 * "kill" and "push" for fixed replacement strings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorTakeGun : MonoBehaviour
{
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
            if (AnalyticsModuleManager.instance != null)
                AnalyticsModuleManager.instance.devToDev.LogTutorialStep(6);
        }

        GetComponent<GunController>().GunTaken += TakeGun;
        // Only active GameObjects are listed, but inactive Text children are included; nested
        // Texts are seen once per ancestor, which does no harm because a replaced label no longer
        // matches.
        foreach (var obj in GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[])
        {
            var txts = obj.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < txts.Length; i++)
            {
                if (txts[i].text == "take")
                {
                    txts[i].text = "拿";
                }
                else if (txts[i].text == "kill")
                {
                    txts[i].text = "击败";
                }
                else if (txts[i].text == "push")
                {
                    txts[i].text = "按";
                }
            }
        }
    }

    private void TakeGun()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial 1")
        {
            if (AnalyticsModuleManager.instance != null)
                AnalyticsModuleManager.instance.devToDev.LogTutorialStep(3);
        }
        if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
            if (AnalyticsModuleManager.instance == null)
                return;
            AnalyticsModuleManager.instance.devToDev.LogTutorialStep(7);
        }
    }
}
