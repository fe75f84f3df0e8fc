/*
 * Keeps the player's coin balance in PlayerGlobalSettings and its on-screen Text in step. Two
 * entry points change the balance: AddCoinsAnimation counts the text from the old value to the new
 * one over coinAnimationTime, and AddCoins updates it at once. Both reject any change that would
 * make the balance negative, and in that case open the MiniBank banner and play the no-coins
 * sound. Accepted changes are saved immediately and reported through SetCoinsStatistic. Start
 * shows the balance and refreshes it again after three real seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinsHandler : MonoBehaviour
{
    /// <summary>
    /// Length of the count-up in seconds, read once in Start from the global game settings.
    /// </summary>
    private float addCoinsTime;

    public Text coinsText;
    public ParticleSystem plateAddCoinsEffect;
    
    private void Start()
    {
        addCoinsTime = GlobalController.instance.gameSettings.coinAnimationTime;
        SetCoinsText();
        //精灵金币更新有延迟，改为异步
        StartCoroutine(WaitRefreshCoinsTxt());
    }

    public void AddCoinsAnimation(int coinsToAdd, bool setAnalytic = true)
    {
        // This also cancels a running count-up and the pending delayed refresh. That is harmless,
        // because the balance is already saved and the new coroutine starts counting from the
        // stored value.
        StopAllCoroutines();
        StartCoroutine(_AddCoinsAnimation(coinsToAdd, setAnalytic));
        if (coinsToAdd > 0)
        {
            // The particle effect starts a quarter of the way through the count-up; for example, a
            // 2 s animation plays it at 0.5 s.
            StartCoroutine(_PlayCoinsAnimationDelay());
        }
    }

    private IEnumerator _PlayCoinsAnimationDelay()
    {
        yield return new WaitForSeconds(addCoinsTime / 4f);
        if (plateAddCoinsEffect != null)
            plateAddCoinsEffect.Play();
    }

    private IEnumerator _AddCoinsAnimation(int coinsAdd, bool setAnalytic = true)
    {
        int thisNum = PlayerGlobalSettings.Instance.Points;
        int endNum = thisNum + coinsAdd;

        // A zero result is allowed, so spending the whole balance works: with 50 coins a change of
        // -50 is accepted and -51 is rejected.
        if (endNum >= 0)
        {
            SetCoinsStatistic(coinsAdd, setAnalytic);
            if (coinsAdd > 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);
            }
            else if (coinsAdd < 0)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.removeCoins);
            }
            // The balance is saved before the animation runs, so stopping the coroutine midway
            // leaves only the text behind, not the stored value.
            PlayerGlobalSettings.Instance.Points = endNum;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            float percent = 0;
            while (percent < 1)
            {
                // Unscaled time keeps the count running while timeScale is 0. With 100 coins, +50
                // and a 1 s animation, after 0.5 s percent is 0.5 and the text reads 125.
                percent += Time.unscaledDeltaTime / addCoinsTime;
                coinsText.text =  ( thisNum + ( (float)endNum - (float)thisNum ) * percent ).ToString("0");
                yield return null;
            }

            // Replaces whatever the last interpolation step showed with the exact stored balance.
            SetCoinsText();
        }
        else
        {
            SetCoinsText();
            MiniBank miniBank = MiniBank.instance;
            if (miniBank != null)
            {
                miniBank.OpenBanner();
            }
            AudioManager.instance.NoCoins();
            MonoDebug.Log("not enough coins", true);
        }
    }

    public void AddCoins(int coinsToAdd, bool playEffect = true, bool setAnalytic = true)
    {
        // Same non-negative rule as the animated path, but the text jumps straight to the new
        // value.
        if (PlayerGlobalSettings.Instance.Points + coinsToAdd >= 0)
        {
            SetCoinsStatistic(coinsToAdd, setAnalytic);
            PlayerGlobalSettings.Instance.Points += coinsToAdd;
            PlayerGlobalSettings.Instance.SaveToDefaultPath();

            SetCoinsText();
            if (plateAddCoinsEffect != null & playEffect)
                plateAddCoinsEffect.Play();
            if (coinsToAdd > 0)
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);
            else if (coinsToAdd < 0)
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.removeCoins);
        }
        else
        {
            AudioManager.instance.NoCoins();
            MiniBank miniBank = MiniBank.instance;
            if (miniBank != null)
            {
                miniBank.OpenBanner();
            }
            MonoDebug.Log("not enough coins", true);
        }
    }

    public void SetCoinsText()
    {
        if (PlayerGlobalSettings.Instance != null && coinsText != null)
        {
            Debug.Log("sasa--刷新金币："+PlayerGlobalSettings.Instance.Points.ToString());
            coinsText.text = PlayerGlobalSettings.Instance.Points.ToString();
        }
    }

    /// <summary>
    /// The devToDev increment depends on setAnalytic, but the PlayFab and daily-quest statistics
    /// are recorded for every accepted change. A change of 0 falls into the spend branch with an
    /// amount of 0.
    /// </summary>
    private void SetCoinsStatistic(int coinsToAdd, bool setAnalytic)
    {
        if (setAnalytic)
        {
            AnalyticsModuleManager instance = AnalyticsModuleManager.instance;
            if (instance != null)
            {
                instance.devToDev.IncrementCoins(coinsToAdd);
            }
        }
        
        if (coinsToAdd > 0)
        {
            PlayFabStats.instance.IncrementLocalStat(StatName.coinsGot, coinsToAdd, true);
            DailyQuestData.Instance.AddStatistic(DailyStatName.coinsGot, coinsToAdd);
            PlayFabStats.instance.ShowNewAchievements();
        }
        else
        {
            DailyQuestData.Instance.AddStatistic(DailyStatName.spendCoins, Mathf.Abs(coinsToAdd));
        }
    }

    private void OnDisable()
    {
        // Start does not run again when the object is re-enabled, so the delayed refresh stopped
        // here does not come back.
        StopAllCoroutines();
    }

    private IEnumerator WaitRefreshCoinsTxt()
    {
        // Real time is used so a zero timeScale cannot hold back the refresh.
        yield return new WaitForSecondsRealtime(3);
        SetCoinsText();
    }
}
