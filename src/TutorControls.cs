/*
 * Handles the control-type choice panel: each Select method stores a ControlsType value (0, 1 or
 * 3), saves settings, marks its image as selected and closes the panel. Closing logs a tutorial
 * step in "Tutorial_3.2", calls InputSelector.SetInput, hides the panel and re-enables the local
 * player's controls.
 */
using Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorControls : MonoBehaviour
{

    public Sprite notSelected;
    public Sprite selected;
    public Image floatj, fixedj, buttons;
    public SLayout bg;

    private InputSelector select;
    private BoxAnim anim;

    private void Start()
    {
        // Both references are read by ClosePanel, so the select methods rely on Start having run.
        select = FindObjectOfType<InputSelector>();
        anim = GetComponent<BoxAnim>();
        GGManager.Log("TutorControls Start ------------" + gameObject.name);
    }


    private void ClosePanel()
    {
        if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
        {
            AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(22);
        }

        // Runs after the calling select method has saved the new ControlsType.
        select.SetInput();
        anim.Hide();
        Person.Player.LocalPlayerInstance.GetComponent<InputManager>().disableControls = false;
    }

    public void SelectFixed()
    {
        PlayerGlobalSettings.Instance.ControlsType = 0;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = selected;
        floatj.sprite = notSelected;
        buttons.sprite = notSelected;
        ClosePanel();
    }
    public void SelectFloat()
    {
        PlayerGlobalSettings.Instance.ControlsType = 1;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = notSelected;
        floatj.sprite = selected;
        buttons.sprite = notSelected;
        ClosePanel();
    }

    public void SelectButtons()
    {
        PlayerGlobalSettings.Instance.ControlsType = 3;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        fixedj.sprite = notSelected;
        floatj.sprite = notSelected;
        buttons.sprite = selected;
        ClosePanel();
    }

}
