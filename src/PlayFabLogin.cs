/*
 * Logs the player in to PlayFab with an id kept on this device, one frame after the scene starts
 * and again whenever the server time is asked for without a session. Online, the achievements and
 * the rest of the player's data then come from the server; with no connection or a failed log-in,
 * from the copy saved on the device. It also switches the multiplayer button.
 */
using System;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayFabLogin : MonoBehaviour
{
    public static PlayFabLogin instance;

    public Button mpButton;

    private bool loggingIn;

    private void Awake()
    {
        instance = this;
    }

    private IEnumerator Start()
    {
        // AchievementList must have run its Start first.
        yield return null;
        Login();
    }

    public void Login()
    {
        if (loggingIn)
            return;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnLoginFailed();
            return;
        }

        loggingIn = true;
        var request = new LoginWithCustomIDRequest
        {
            CustomId = CustomId(),
            CreateAccount = true
        };
        PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, error =>
        {
            MonoDebug.Log("PlayFab login failed: " + error.GenerateErrorReport());
            OnLoginFailed();
        });
    }

    private static string CustomId()
    {
        if (!PlayerPrefs.HasKey("PlayFabCustomId"))
        {
            PlayerPrefs.SetString("PlayFabCustomId", Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString("PlayFabCustomId");
    }

    private void OnLoginSuccess(LoginResult result)
    {
        loggingIn = false;
        GGManager.isLoginSuccess = true;
        MonoDebug.Log("PlayFab logged in: " + result.PlayFabId);

        AchievementList list = FindObjectOfType<AchievementList>();
        if (list != null)
            list.GetPlayerCombinedInfo();
    }

    private void OnLoginFailed()
    {
        loggingIn = false;
        GGManager.isLoginSuccess = false;

        AchievementList list = FindObjectOfType<AchievementList>();
        if (list != null)
            list.GetAchievementListInfo(Application.persistentDataPath + "/AchievementLists/AchievementInfoData.json");
    }

    public void SetMpButton(bool isOn)
    {
        if (mpButton != null)
            mpButton.interactable = isOn;
    }
}
