/*
 * UI switches for the rewards area: they show or hide the roulette timer image, the loading image,
 * and the starter or master pack panel. Private helpers build hidden runtime assets for the daily
 * gift and roulette times. If no file exists yet, they save a default one first, so the following
 * load always reads a file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class RewardsBehaviours : MonoBehaviour
{
    public MenuButtons menuButtons;

    public Image loadingImage;

    public RouletteUITimer rouletteTimer;

    /// <summary>
    /// Set only by CreateAssetDaily.
    /// </summary>
    private DailyReward.DailyGiftSave dailyAsset;

    /// <summary>
    /// Set only by CreateAssetRoulette.
    /// </summary>
    private GiftsTransitions.RoulletteTimeAsset rouletteAsset;

    public PackTransition packTransition;

    public void SwitchDailyButton(bool isOn)
    {
    }

    public void SwitchRouletteButton(bool isOn)
    {
    }

    public void SwitchRouletteTimer(bool isOn)
    {
        rouletteTimer.img.gameObject.SetActive(isOn);
    }

    public void SwitchLoadingImage(bool isOn)
    {
        loadingImage.gameObject.SetActive(isOn);
    }

    public void SwitchPack(bool isOn)
    {
        if (isOn)
        {
            // Starter is checked before master, so if both apply only the starter pack is shown.
            if (packTransition.IsStarter())
            {
                this.packTransition.ShowStarter();
                this.SwitchRouletteTimer(false);
            }
            else if (packTransition.IsMaster())
            {
                this.packTransition.ShowMaster();
                this.SwitchRouletteTimer(false);
            }
            else
            {
                // The roulette timer appears only when switching on and neither pack applies.
                this.SwitchRouletteTimer(true);
            }
        }
        else
        {
            if (this.packTransition.IsStarter())
            {
                this.packTransition.HideStarter();
                this.SwitchRouletteTimer(false);
            }
            else if (packTransition.IsMaster())
            {
                this.packTransition.HideMaster();
                this.SwitchRouletteTimer(false);
            }
            else
            {
                this.SwitchRouletteTimer(false);
            }
        }
    }

    #region LOCAL_DAILY_GIFT
    private void CreateAssetDaily()
    {
        dailyAsset = ScriptableObject.CreateInstance<DailyReward.DailyGiftSave>();
        // Set before the existence check, because the file path is built from this name.
        dailyAsset.name = "LastDailyRewardGiftAsset";
        dailyAsset.hideFlags = HideFlags.HideAndDontSave;

        if (!File.Exists($"{DailyReward.Paths.DailyGift()}{dailyAsset.name}.json"))
        {
            // Writes a default file when none exists, so the load below has something to read.
            dailyAsset = DailyReward.SaveAndLoad.SaveGiftScript(dailyAsset);
        }

        dailyAsset = DailyReward.SaveAndLoad.LoadGiftScript(dailyAsset);
    }
    #endregion

    #region LOCAL_ROULETTE
    private void CreateAssetRoulette()
    {
        rouletteAsset = ScriptableObject.CreateInstance<GiftsTransitions.RoulletteTimeAsset>();
        rouletteAsset.name = "LastRoulleteGiftAsset";
        rouletteAsset.hideFlags = HideFlags.HideAndDontSave;

        // Same save-then-load pattern as the daily asset, using the roulette path and asset name.
        if (!File.Exists($"{GiftsTransitions.Paths.RouletteTimeAssetPath()}{rouletteAsset.name}.json"))
        {
            rouletteAsset = GiftsTransitions.SaveAndLoad.SaveGiftScript(rouletteAsset);
        }

        rouletteAsset = GiftsTransitions.SaveAndLoad.LoadGiftScript(rouletteAsset);
    }

    #endregion

    private void SetCurrentTime(DateTime timeToSet)
    {
    }

    private void SetClickTime(DateTime time)
    {
    }

    private void SetCurrentTimeStart(DateTime timeToSet)
    {
    }

    private void SetCurrentTimeRoulette(DateTime timeToSet)
    {
    }

    internal void TimeRegistration(DateTime timeToReg)
    {
    }
}
