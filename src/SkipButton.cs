/*
 * Reveals a skip button after a real-time delay; pressing it either goes to the Menu scene or
 * loads nextLevelName, first restoring normal time scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkipButton : MonoBehaviour
{
    public bool toMenu;
    public GameObject button;
    public float timeToWait;
    public string nextLevelName;

    private void Start()
    {
        button.SetActive(false);
        StartCoroutine(ShowButton());
    }

    private IEnumerator ShowButton()
    {
        // Real-time wait, so a lowered Time.timeScale does not stretch the delay.
        yield return new WaitForSecondsRealtime(timeToWait);
        button.SetActive(true);
    }

    public void LoadScene()
    {
        AudioManager.instance.Click();

        // In "Tutorial 2" the menu path is taken even when toMenu is false.
        if (SceneManager.GetActiveScene().name == "Tutorial 2")
        {
            ToMenu();
            return;
        }

        if (toMenu)
        {
            ToMenu();
        }
        else
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02F;
            SceneManager.LoadScene(nextLevelName);
        }
    }

    private void ToMenu()
    {
        // Only a count of 0 is raised, so repeated skips leave it at 1.
        if (PlayerGlobalSettings.Instance.TutorialsFinished == 0)
        {
            PlayerGlobalSettings.Instance.TutorialsFinished++;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }

        var coins = FindObjectOfType<CoinsHandler>();

        coins.AddCoins(520, true, true);

        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;
        SceneManager.LoadScene("Menu");
    }
}
