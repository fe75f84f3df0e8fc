using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ragdoll.Settings;

internal class SoulsCheatButton : MonoBehaviour
{
    [SerializeField]
    private GameObject cheatMenu;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Text realRankText;

    /// <summary>
    /// Called by AddSouls(200) button
    /// </summary>
    public void GetTwoHandredSouls()
    {
        SoulsHandler souls = FindObjectOfType<SoulsHandler>();

        if (souls != null)
        {
            // adding script! - on main canvas
            souls.AddSoulsAnimation(200, true);
            return;
        }

        if (PlayerGlobalSettings.Instance != null)
        {
            PlayerGlobalSettings.Instance.Souls += 200;

            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            // saving souls and pack to default path!!!
            return;
        }

        MonoDebug.LogError("No any souls handlers at current scenes. Contact developer for further information.", true);
    }

    /// <summary>
    /// Callback from UnityEvent "On Open"
    /// </summary>
    public void OpenCheatMenu()
    {
        cheatMenu.SetActive(true);
        UpdateRankText();
    }

    /// <summary>
    /// Callback from UnityEvent "On Close"
    /// </summary>
    public void CloseCheatMenu()
    {
        cheatMenu.SetActive(false);
    }

    /// <summary>
    /// Called by "Add rank" button
    /// </summary>
    public void AddRank()
    {
        PlayFabStats.instance?.AddRank(1);

        UpdateRankText();
    }
    public void DescreaseRank()
    {
        PlayFabStats.instance?.AddRank(-1);

        UpdateRankText();
    }

    private void UpdateRankText()
    {
        rankText.text = "星 " + PlayFabStats.instance.dataAsset.rankStars.ToString();
        realRankText.text = "等级 " + PlayFabStats.instance.dataAsset.GetRank().ToString();
    }

    private IEnumerator Start()
    {
        cheatMenu.SetActive(false);
        // waiting for load of all settings at start scene
        yield return new WaitWhile(() => StaticSettings.UseCheatForTest == false);

        if (button != null)
            button.gameObject.SetActive(StaticSettings.UseCheatForTest);
    }
}
