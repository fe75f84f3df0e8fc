/*
 * Resets time scale on start and logs tutorial step 9 the first time the attached OnOffButton
 * raises ButtonPressed.
 */
using UnityEngine;

public class TutorButtonPressed : MonoBehaviour
{
    private bool pressed;
    void Start()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;
        GetComponent<OnOffButton>().ButtonPressed += Pressed;
    }

    private void Pressed()
    {
        if (!pressed)
        {
            pressed = true;
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(9);
        }
    }
}
