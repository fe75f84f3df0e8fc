/*
 * Logs tutorial step 21 on every DoodleJump teleport event, but only while the active scene is
 * "Tutorial_3.2".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TeleportAnalityc : MonoBehaviour
{
    private void Start()
    {
        GetComponent<DoodleJump>().InTeleport += Teleport;
    }

    private void Teleport()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(21);
        }
    }
}
