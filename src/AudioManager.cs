/*
 * Plays every sound of the game from one object that survives scene loads. Each mixer group has
 * its own AudioSource: background music, interface, effects, shooting, traps, and an extra source
 * for the sudden-death drums. One-shot sounds play only while the Sound setting is on, the
 * background theme of each scene only while the Music setting is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioFiles audioFiles;
    public float crossfadeTime = 0.5f;

    public bool isThornsPlaying { get; set; }

    private AudioSource bgSource, uiSource, effectsSource, shootSource, trapSource, drumsSource;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        bgSource = NewSource(true);
        uiSource = NewSource(false);
        effectsSource = NewSource(false);
        shootSource = NewSource(false);
        trapSource = NewSource(false);
        drumsSource = NewSource(true);

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private AudioSource NewSource(bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = loop;
        return source;
    }

    private void Start()
    {
        ApplyMusic();
    }

    private void OnDestroy()
    {
        if (instance == this)
            SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StopAllCoroutines();
        StopDrums();
        bgSource.volume = 1f;
        ApplyMusic();
    }

    // The theme of the active scene; the Load scene has its own.
    private AudioClip CurrentTheme()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Load")
            return audioFiles.loadSceneBG;
        return audioFiles.GetBgTheme(sceneName);
    }

    private void ApplyMusic()
    {
        if (!PlayerGlobalSettings.Instance.Music)
        {
            bgSource.Stop();
            return;
        }

        AudioClip theme = CurrentTheme();
        if (bgSource.clip == theme && bgSource.isPlaying)
            return;
        bgSource.clip = theme;
        bgSource.Play();
    }

    #region Settings
    // The settings menu calls these after it has stored the new flags, so each one applies the
    // stored Music and Sound flags whatever its name says.
    public void TurnOnMusic()
    {
        ApplyMusic();
    }

    public void TurnOffMusic()
    {
        ApplyMusic();
    }

    public void TurnSoundOn()
    {
        if (PlayerGlobalSettings.Instance.Sound)
        {
            PlayOneShotUiMixer(audioFiles.turnSoundOn);
            return;
        }
        uiSource.Stop();
        effectsSource.Stop();
        shootSource.Stop();
        trapSource.Stop();
        drumsSource.Stop();
    }
    #endregion

    #region Interface sounds
    public void Click() => PlayOneShotUiMixer(audioFiles.click);
    public void BackButton() => PlayOneShotUiMixer(audioFiles.backButton);
    public void Select() => PlayOneShotUiMixer(audioFiles.selectSound);
    public void Scrolling() => PlayOneShotUiMixer(audioFiles.scrolling);
    public void SlidePlane() => PlayOneShotUiMixer(audioFiles.slidePlane);
    public void NoCoins() => PlayOneShotUiMixer(audioFiles.notEnoughtCoins);
    public void NoSouls() => PlayOneShotUiMixer(audioFiles.notEnoughSouls);
    public void MenuAndSettingsButtonAudio() => PlayOneShotUiMixer(audioFiles.buttonMenuAndSettingsClick);

    public void RandomPunch()
    {
        if (audioFiles.punches != null && audioFiles.punches.Length > 0)
            PlayOneShotEffectsMixer(audioFiles.punches[Random.Range(0, audioFiles.punches.Length)]);
    }
    #endregion

    #region Mixer groups
    public void PlayOneShotUiMixer(AudioClip clip) => PlayOneShot(uiSource, clip);
    public void PlayOneShotEffectsMixer(AudioClip clip) => PlayOneShot(effectsSource, clip);
    public void PlayOneShotShootMixer(AudioClip clip) => PlayOneShot(shootSource, clip);
    public void PlayOneShotTrapEffectsMixer(AudioClip clip) => PlayOneShot(trapSource, clip);

    private void PlayOneShot(AudioSource source, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
            source.PlayOneShot(clip);
    }

    /// <summary>
    /// Plays the clip on the extra source, over and over until StopDrums.
    /// </summary>
    public void PlayEffectWithNewSourceMixer(AudioClip clip)
    {
        if (clip == null || !PlayerGlobalSettings.Instance.Sound)
            return;
        drumsSource.clip = clip;
        drumsSource.Play();
    }

    public void StopDrums()
    {
        drumsSource.Stop();
    }

    /// <summary>
    /// Silences the background theme and plays the clip once in its place.
    /// </summary>
    public void MuteBgAndPlaySound(AudioClip clip)
    {
        StopAllCoroutines();
        bgSource.Stop();
        PlayOneShotEffectsMixer(clip);
    }

    /// <summary>
    /// Fades the background theme out and the clip in as the new background.
    /// </summary>
    public void CrossfadeBgAudio(AudioClip clip)
    {
        StopAllCoroutines();
        if (PlayerGlobalSettings.Instance.Music && clip != null)
            StartCoroutine(Crossfade(clip));
    }

    private IEnumerator Crossfade(AudioClip clip)
    {
        float startVolume = bgSource.isPlaying ? bgSource.volume : 0f;
        for (float t = 0; t < 1f; t += Time.unscaledDeltaTime / crossfadeTime)
        {
            bgSource.volume = Mathf.Lerp(startVolume, 0f, t);
            yield return null;
        }
        bgSource.clip = clip;
        bgSource.Play();
        for (float t = 0; t < 1f; t += Time.unscaledDeltaTime / crossfadeTime)
        {
            bgSource.volume = t;
            yield return null;
        }
        bgSource.volume = 1f;
    }
    #endregion
}
