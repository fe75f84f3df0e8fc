/*
 * Keeps the player's energy (PlayerGlobalSettings.Energy, at most 5 from the clock) and its
 * counter. While energy is below 5, one unit comes back each LevelSettings.energyCheckTime minutes
 * counted from PlayerGlobalSettings.TimeEnergy; TimeEnergy is DateTime.MaxValue while no refill
 * runs. With onUpdate set, the refill and its countdown are checked every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EnergyHandler : MonoBehaviour
{
    private const int maxEnergy = 5;

    public Text energyText;
    public Text timerText;
    public ParticleSystem addEnergyEffect;
    public GameObject noInternet;
    public float addEnergyTime = 0.5f;
    public bool onUpdate;

    private void Start()
    {
        UpdateEnergyTillNow(false);
        UpdateCurrentEnergy();
    }

    private void Update()
    {
        if (onUpdate)
            UpdateEnergyTillNow(true);
    }

    private double SecondsPerEnergy()
    {
        return GlobalController.instance.gameSettings.energyCheckTime * 60.0;
    }

    /// <summary>
    /// Adds the energy that came back since TimeEnergy and shows the time to the next unit.
    /// </summary>
    public void UpdateEnergyTillNow(bool playEffect)
    {
        PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
        if (settings.Energy >= maxEnergy)
        {
            if (settings.TimeEnergy != DateTime.MaxValue)
            {
                settings.TimeEnergy = DateTime.MaxValue;
                settings.SaveToDefaultPath();
            }
            SetTimerText("");
            return;
        }

        if (settings.TimeEnergy == DateTime.MaxValue)
            SetTimeEnergy();

        double period = SecondsPerEnergy();
        double passed = (DateTime.Now - settings.TimeEnergy).TotalSeconds;
        int restored = (int)Math.Floor(passed / period);
        if (restored > 0)
        {
            restored = Math.Min(restored, maxEnergy - settings.Energy);
            settings.Energy += restored;
            settings.TimeEnergy = settings.Energy >= maxEnergy ? DateTime.MaxValue : settings.TimeEnergy.AddSeconds(restored * period);
            settings.SaveToDefaultPath();
            UpdateCurrentEnergy();
            if (playEffect)
                PlayEffect();
            if (settings.Energy >= maxEnergy)
            {
                SetTimerText("");
                return;
            }
            passed = (DateTime.Now - settings.TimeEnergy).TotalSeconds;
        }

        TimeSpan left = TimeSpan.FromSeconds(Math.Max(0.0, period - passed));
        SetTimerText(string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds));
    }

    private void SetTimerText(string text)
    {
        if (timerText != null)
            timerText.text = text;
    }

    public void UpdateCurrentEnergy()
    {
        if (energyText != null)
            energyText.text = PlayerGlobalSettings.Instance.Energy.ToString();
    }

    /// <summary>
    /// Starts the refill clock; called when energy drops below the maximum.
    /// </summary>
    public void SetTimeEnergy()
    {
        PlayerGlobalSettings.Instance.TimeEnergy = DateTime.Now;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    /// <summary>
    /// Charges one energy for leaving a match.
    /// </summary>
    public void SetFleeEnergy()
    {
        PlayerGlobalSettings.Instance.Energy--;
        UpdateCurrentEnergy();
        if (PlayerGlobalSettings.Instance.Energy == maxEnergy - 1)
            SetTimeEnergy();
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    /// <summary>
    /// Bought energy: fills up to the maximum and no further.
    /// </summary>
    public void AddEnergyFixed(int energyToAdd)
    {
        AddEnergy(Math.Max(0, Math.Min(energyToAdd, maxEnergy - PlayerGlobalSettings.Instance.Energy)));
    }

    /// <summary>
    /// A roulette or daily prize: added whole, even above the maximum.
    /// </summary>
    public void AddEnergyRouletteAndDaily(int energyToAdd)
    {
        AddEnergy(energyToAdd);
    }

    private void AddEnergy(int energyToAdd)
    {
        PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
        int thisNum = settings.Energy;
        settings.Energy += energyToAdd;
        if (settings.Energy >= maxEnergy)
            settings.TimeEnergy = DateTime.MaxValue;
        settings.SaveToDefaultPath();

        AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addEnergy);
        PlayEffect();
        StopAllCoroutines();
        StartCoroutine(AddEnergyAnimation(thisNum, settings.Energy));
    }

    private IEnumerator AddEnergyAnimation(int thisNum, int endNum)
    {
        float percent = 0;
        while (percent < 1 && energyText != null)
        {
            percent += Time.unscaledDeltaTime / addEnergyTime;
            energyText.text = (thisNum + (endNum - thisNum) * Mathf.Min(percent, 1f)).ToString("0");
            yield return null;
        }
        UpdateCurrentEnergy();
    }

    public void PlayEffect()
    {
        if (addEnergyEffect != null)
            addEnergyEffect.Play();
    }
}
