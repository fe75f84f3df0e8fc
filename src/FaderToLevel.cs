/*
 * Covers the screen while a scene loads, either after an SLayout fade or straight away. Start
 * turns off the blocking raycaster and hides the image. FadeToLevel and LoadWithoutFade turn both
 * back on so input is swallowed, then LoadScene loads the scene locally or through Photon and
 * mirrors progress into the fill image. Running fades are cancelled on disable or destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class FaderToLevel : MonoBehaviour
{
    public GraphicRaycaster raycaster;
    public GameObject image;
    public Image fill;
    /// <summary>
    /// When set, Start leaves the cover image visible and only turns off the raycaster.
    /// </summary>
    public bool notDisableImage;

    public float fadeTime = 0.5f;

    private SLayout[] sl;

    private void Awake()
    {
        // These are cached in Awake, before Start may hide the image. Without the include-inactive
        // flag, GetComponentsInChildren would miss them once the image is inactive.
        sl = image.GetComponentsInChildren<SLayout>();
    }

    private void Start()
    {
        // Without a raycaster the component does nothing, here and in both load methods.
        if (raycaster == null)
            return;

        raycaster.enabled = false;
        if (!notDisableImage)
            image.SetActive(false);
    }

    internal void FadeToLevel(string level, bool multi = false, bool multiRestart = false)
    {
        if (raycaster == null)
            return;

        raycaster.enabled = true;
        image.SetActive(true);

        for (int i = 0; i < sl.Length; i++)
        {
            // Only the first layout's completion callback starts loading, so the scene is
            // requested once, after fadeTime.
            if (i == 0)
            {
                sl[i].Animate(fadeTime, () =>
                {
                    sl[i].color = new Color(44 / 255f, 22 / 255f, 89 / 255f, 1f);
                },
                () =>
                {
                    StartCoroutine(LoadScene(level, multi, multiRestart));
                });
            }
            else
            {
                sl[i].Animate(fadeTime, () =>
                {
                    sl[i].color = new Color(1f, 1f, 1f, 1f);
                });
            }
        }
    }

    internal void LoadWithoutFade(string sceneName, bool multi = false)
    {
        if (raycaster == null)
            return;

        raycaster.enabled = true;
        image.SetActive(true);

        StartCoroutine( LoadScene (sceneName, multi) );
    }

    private IEnumerator LoadScene(string sceneName, bool multi = false, bool multiRestart = false)
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        if (!multi)
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
            while (!async.isDone)
            {
                fill.fillAmount = async.progress;
                yield return null;
            }
        }
        else
        {
            // Only the master client asks Photon to load the level; every client then reads
            // LevelLoadingProgress.
            if (PhotonNetwork.IsMasterClient)
                PhotonNetwork.LoadLevel(sceneName);

            fill.fillAmount = 0f;

            // On a restart the coroutine resets the bar and returns without waiting for progress.
            if (multiRestart)
                yield break;

            while (PhotonNetwork.LevelLoadingProgress < 1f)
            {
                fill.fillAmount = PhotonNetwork.LevelLoadingProgress;
                yield return null;
            }
        }
    }

    private void CancelAnimations()
    {
        foreach (var item in sl)
        {
            if (item.isAnimating)
                item.CancelAnimations();
        }
    }

    private void OnDestroy()
    {
        CancelAnimations();
    }

    private void OnDisable()
    {
        CancelAnimations();
    }
}
