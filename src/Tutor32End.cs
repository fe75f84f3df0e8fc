/*
 * Logs tutorial step 25 whenever ResultsHandler raises HomePressed while the active scene is
 * "Tutorial_3.2".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutor32End : MonoBehaviour
{
    void Start()
    {
        GetComponent<ResultsHandler>().HomePressed += End;
    }

    private void End()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(25);
        }
    }
}
