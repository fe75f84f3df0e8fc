/*
 * Drives the settings panel. SettingButton ties a button and image to one of the vibro, music or
 * sound flags in PlayerGlobalSettings and saves on every write. GameSettings wires the
 * control-scheme buttons once in Start, while DrawMenu rebuilds the toggle listeners each time so
 * a click flips the current value and redraws the button. It also opens and closes an info panel
 * with short fade and scale animations. Flee, once an ad callback fires, restores time and returns
 * to the menu or disconnects from Photon in PvP.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DevToDev;
using Photon.Pun;

[System.Serializable]
public class SettingButton
{
    public SettingType type;
    public Button button;
    public Image image;
    public Sprite onSprite;
    public Sprite offSprite;

    internal bool IsOn
    {
        get
        {
            if (type == SettingType.vibro)
                return PlayerGlobalSettings.Instance.Vibro;
            else if (type == SettingType.music)
                return PlayerGlobalSettings.Instance.Music;
            else if (type == SettingType.sound)
                return PlayerGlobalSettings.Instance.Sound;
            // Any other setting type reads as off.
            return false;
        }

        set
        {
            if (type == SettingType.vibro)
                PlayerGlobalSettings.Instance.Vibro = value;
            else if (type == SettingType.music)
                PlayerGlobalSettings.Instance.Music = value;
            else if (type == SettingType.sound)
                PlayerGlobalSettings.Instance.Sound = value;
            // Saved on every assignment, whichever type matched.
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
        }
    }

    internal void SetSprite()
    {
        if (IsOn)
            image.sprite = onSprite;
        else
            image.sprite = offSprite;
    }

    internal void AddListener(UnityEngine.Events.UnityAction callback)
    {
        // Clearing first means the re-registered toggle replaces the old one instead of stacking;
        // otherwise a single click would run several callbacks.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener( callback );
    }
}

[System.Serializable]
public class InputSelectButton
{
    public InputType type;
    public Button button;
    public Image image;
    public Animator anim;
}

public class GameSettings : MonoBehaviour
{
    public SLayout sSettings;
    public SettingButton[] buttons;
    public Button info;
    public Button flee;

    public SLayout infoBG;
    public SLayout infoBanner;
    public Text infoText;

    public GameObject restoreButton;

    [Header("Input")]
    public Sprite normalBG;
    public Sprite selectedBG;
    public InputSelectButton[] inputButtons;
    private InputSelector selector;

    // Use this for initialization
    void Start()
    {
        EnableInputAnim(false);
        selector = FindObjectOfType<InputSelector>();

        // Highlights the saved scheme; ControlsType is stored as the int value of InputType.
        SetButtonsColor((InputType)PlayerGlobalSettings.Instance.ControlsType);
        for (int i = 0; i < inputButtons.Length; i++)
        {
            // Copying to a local gives each lambda its own type, because a for-loop index is one
            // variable shared by all iterations.
            InputType type = inputButtons[i].type;
            inputButtons[i].button.onClick.AddListener(()=>
            {
                SelectControls(type);
            });
        }

        info.onClick.AddListener(delegate
        {
            OpenInfo();
        });
        flee.onClick.AddListener(delegate
        {
            Flee();
        });

        // The info panel stays hidden until OpenInfo shows it.
        infoBG.gameObject.SetActive(false);

        GGManager.FindObj("GameSettings Start");
    }

    private void ShowRestoreButton(bool b)
    {
        restoreButton.SetActive(false);
    }

    internal void EnableInputAnim(bool b)
    {
        foreach (var but in inputButtons)
        {
            but.anim.enabled = b;
        }
    }

    private void OpenInfo()
    {
        // Cancelling a half-finished close stops it from fighting the open animation. The reset
        // below makes the panel always animate from transparent and zero scale.
        if (infoBG.isAnimating)
            infoBG.CancelAnimations();
        if (infoBanner.isAnimating)
            infoBanner.CancelAnimations();

        infoBG.color = Color.clear;
        infoBanner.scale = 0f;
        infoBG.gameObject.SetActive(true);

        infoBG.Animate(0.15f, () => {
            infoBG.color = new Color(0f, 0f, 0f, 0.5f);
        });

        infoBanner.Animate(0.15f, () => {
            infoBanner.scale = 1f;
        });
        infoText.text = "Ragdoll Rage Heroes arena" + "\nVersion : " + Application.version + "\nDeveloped by RenvaLor" + "\nProduced by Talrinix" + "\nsupport: support@studio.example"+"\n© Solriza Welsara, 2019";
    }

    public void CloseInfo()
    {
        // A closed panel needs no close animation.
        if (!infoBG.gameObject.activeSelf)
            return;
        if (infoBG.isAnimating)
            infoBG.CancelAnimations();
        if (infoBanner.isAnimating)
            infoBanner.CancelAnimations();

        infoBG.Animate(0.15f, () =>
        {
            infoBG.color = Color.clear;
        },
        () =>
        {
            // The panel is deactivated only after the fade finishes, so the fade stays visible.
            infoBG.gameObject.SetActive(false);
        });
        infoBanner.Animate(0.15f, () => {
            infoBanner.scale = 0f;
        });
    }

    private void SetButtonsColor(InputType type)
    {
        for (int i = 0; i < inputButtons.Length; i++)
        {
            // Every button whose type matches gets the selected sprite and all others get the
            // normal one.
            if (inputButtons[i].type != type)
                inputButtons[i].image.sprite = normalBG;
            else
                inputButtons[i].image.sprite = selectedBG;
        }
    }
    private void SelectControls(InputType type)
    {
        AudioManager.instance.MenuAndSettingsButtonAudio();
        PlayerGlobalSettings.Instance.ControlsType = (int)type;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
        SetButtonsColor(type);

        // The selector is found once in Start and may be absent, in which case only the saved
        // setting and the highlight change.
        if (selector != null)
            selector.SetInput();
    }

    private void SetButton(SettingButton but)
    {
        but.SetSprite();
        UnityEngine.Events.UnityAction callback = null;

        // The callback is fixed from the current state when it is registered, so SetSetting must
        // call SetButton again to swap it. For example, with music on, a click sets it off and
        // then registers a callback that sets it on.
        if (but.IsOn)
        {
            callback = delegate
            {
                SetSetting(but, false);
            };
        }
        else
        {
            callback = delegate
            {
                SetSetting(but, true);
            };
        }

        but.AddListener(callback);
    }

    private void SetSetting(SettingButton but, bool b)
    {
        // Order: write and save the flag, redraw the button and its listener, then make the audio
        // calls.
        but.IsOn = b;
        SetButton(but);

        //声音设置
        if (but.type == SettingType.music)
        {
            //关闭音乐开关
            if (b)
            {
                AudioManager.instance.TurnOffMusic();
            }
            else
            {
                AudioManager.instance.TurnOnMusic();
                //打开音效情况下
                if (PlayerGlobalSettings.Instance.Sound)
                {
                    AudioManager.instance.TurnSoundOn();
                }
            }
        }
        else if (but.type == SettingType.sound)
        {
            if (!b)
            {
                AudioManager.instance.TurnSoundOn();
            }
        }
        else if (but.type == SettingType.vibro)
        {
            //打开音效情况下
            if (PlayerGlobalSettings.Instance.Sound)
            {
                AudioManager.instance.TurnSoundOn();
            }
        }
    }
    
    private void Flee()
    {
        AudioManager.instance.Click();
        // _Flee runs only when ShowUnityFleeVideo invokes the callback; if AdsModel.Instance is
        // null, nothing happens.
        System.Action callback = new System.Action(()=> { _Flee(); });
        
        AdsModel.Instance?.ShowUnityFleeVideo(callback);
    }
    private void _Flee()
    {
        // Resets timeScale to 1 before leaving.
        Time.timeScale = 1f;
        // Expects an EnergyHandler in the scene; FindObjectOfType returns null when there is none.
        FindObjectOfType<EnergyHandler>().SetFleeEnergy();

        if (PlayerGlobalSettings.Instance.isFromPvp)
        {
            AnalyticsModuleManager.instance?.devToDev.LogDrop(true);
            // The connected PvP branch only disconnects here and does not call FaderToMenu itself.
            if (PhotonNetwork.IsConnected)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                FindObjectOfType<ResultsHandler>().FaderToMenu(true);
            }
        }
        else
        {
            AnalyticsModuleManager.instance?.devToDev.LogDrop(false);
            FindObjectOfType<ResultsHandler>().FaderToMenu(true);
        }
    }

    public void DrawMenu()
    {
        foreach (var but in buttons)
        {
            SetButton(but);
        }

        // Flee is offered only outside the Menu scene and outside any scene whose name starts with
        // Tutorial.
        if (SceneManager.GetActiveScene().name != "Menu" &&
            !SceneManager.GetActiveScene().name.StartsWith("Tutorial"))
        {
            flee.gameObject.SetActive(true);
            ShowRestoreButton(false);
        }
        else
        {
            flee.gameObject.SetActive(false);
            ShowRestoreButton(true);
        }

        // Refreshes the control-scheme highlight from the stored value each time the menu is
        // drawn.
        SetButtonsColor((InputType)PlayerGlobalSettings.Instance.ControlsType);
    }
}
