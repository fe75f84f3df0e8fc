/*
 * Keeps the on-screen souls counter in line with PlayerGlobalSettings.Instance.Souls and changes
 * that balance in three ways. It can make an animated change that counts the text toward the new
 * value, an immediate change, or a purchase that deducts a price and runs a callback. A change
 * that would leave the balance below zero is refused, and an accepted change is saved at once,
 * before any animation. Start reads the animation length from the game settings and refreshes the
 * text again three real-time seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SoulsHandler : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of the counting animation; the particle effect starts at a quarter of
    /// it.
    /// </summary>
    private float addSoulsTime;

	public Text soulsText;

	public ParticleSystem plateAddSoulsEffect;

	void Start()
	{
		addSoulsTime = GlobalController.instance.gameSettings.soulAnimationTime;
		SetSoulsText();
        Debug.Log("lordetec--SoulsHandler--Start");

        StartCoroutine(WaitRefreshSoulsTxt());
    }

    /// <summary>
    /// Add or subtract Soul form this player. This method will calls with animation.
    /// </summary>
    /// <param name="soulsToAdd">Soul amount and type.</param>
    public void AddSoulsAnimation(int soulsToAdd, bool setAnalytic = true)
	{
        // Stops a running count, a pending effect delay or the refresh queued by Start, so only
        // the newest animation drives the text. The balance from an interrupted call is already
        // saved.
        StopAllCoroutines();

        StartCoroutine(_AddSoulsAnimation(soulsToAdd, setAnalytic));
        if (soulsToAdd > 0)
        {
            StartCoroutine(_PlaySoulsAnimationDelay());
        }
	}

    private IEnumerator _PlaySoulsAnimationDelay()
    {
        yield return new WaitForSeconds(addSoulsTime / 4f);
        if (plateAddSoulsEffect != null)
        {
            plateAddSoulsEffect.Play();
        }
    }

    private IEnumerator _AddSoulsAnimation(int soulsAdd, bool setAnalytic = true)
	{
		int thisNum = PlayerGlobalSettings.Instance.Souls;
		int endNum = thisNum + soulsAdd;

        // When the result would be below zero, the balance stays unchanged and the mini bank
        // banner and no-souls sound are used instead.
        if (endNum >= 0)
        {
            SetSoulsStatistic(soulsAdd, setAnalytic);
            if (soulsAdd > 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);
            }
            else if (soulsAdd < 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.removeSouls);
            }

            // Saved before the animation, so the balance is committed even if the coroutine is
            // stopped midway.
            PlayerGlobalSettings.Instance.Souls = endNum;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            float percent = 0;
            while (percent < 1)
            {
                // Unscaled time keeps the count running while time is scaled or paused.
                percent += Time.unscaledDeltaTime / addSoulsTime;
                // Counts from the old balance to the new one: going from 100 to 150, percent 0.5
                // shows 125. The last frame can overshoot, and SetSoulsText then sets the exact
                // value.
                soulsText.text = (thisNum + ((float)endNum - (float)thisNum) * percent).ToString("0");
                yield return null;
            }
            SetSoulsText();
        }
        else
        {
            MiniBank b = MiniBank.instance;
            if (b != null)
            {
                b.OpenBanner();
            }
            MonoDebug.Log("not enough souls");
            AudioManager.instance.NoSouls();
        }
	}

    /// <summary>
    /// Add or subtract Soul form this player. This method will calls immediately.
    /// </summary>
    /// <param name="soulsToAdd">Soul amount and type.</param>
    public void AddSouls(int soulsToAdd, bool setAnalytic = true)
	{
        // Uses the same zero check as the animated path, but the text updates at once and the
        // effect plays without delay. A refusal only plays the not-enough sound.
        if (PlayerGlobalSettings.Instance.Souls + soulsToAdd >= 0)
        {
            SetSoulsStatistic(soulsToAdd, setAnalytic);
            if (soulsToAdd > 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);
            }
            else if (soulsToAdd < 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.removeSouls);
            }

            GGManager.Log("SoulsHandler AddSouls:" + soulsToAdd);
            PlayerGlobalSettings.Instance.Souls += soulsToAdd;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();
            SetSoulsText();

            if (plateAddSoulsEffect != null && soulsToAdd > 0)
            {
                plateAddSoulsEffect.Play();
            }
        }
        else
        {
            MonoDebug.Log("not enough souls");
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.notEnoughSouls);
        }
    }

    public void SetSoulsText()
    {
		if (PlayerGlobalSettings.Instance != null && soulsText != null)
		{
            Debug.Log("lordetec--SoulsHandler--SetSoulsText");
            soulsText.text = PlayerGlobalSettings.Instance.Souls.ToString();
		}
    }

    internal void BuyForSouls(int priceAmount, System.Action callback)
    {
        // Takes the price only when the balance covers it, saves, then runs callback before
        // refreshing the text. No sound or analytics are recorded here, and a refusal only logs a
        // warning.
        if (PlayerGlobalSettings.Instance.Souls >= priceAmount)
        {
            PlayerGlobalSettings.Instance.Souls -= priceAmount;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            callback.Invoke();

            SetSoulsText();
        }
        else
        {
			MonoDebug.LogWarning("Sorry! You don't have enough Souls to buy this item!!!");
        }
    }

    void SetSoulsStatistic(int souls, bool setAnalytic)
    {
        if (setAnalytic)
        {
            AnalyticsModuleManager instance = AnalyticsModuleManager.instance;
            // Skipped silently when no analytics manager exists.
            if (instance == null)
            {
                return;
            }

            instance.devToDev.IncrementSouls(souls);
        }
    }

    private void OnDisable()
    {
        // Stops any count or delayed refresh in progress; the saved balance is unaffected.
        StopAllCoroutines();
    }

    private IEnumerator WaitRefreshSoulsTxt()
    {
        // A real-time wait, so the refresh comes three seconds later regardless of time scale.
        yield return new WaitForSecondsRealtime(3f);
        SetSoulsText();
        Debug.Log("lordetec--SoulsHandler--WaitRefreshSoulsTxt");
    }
}
