/*
 * Captures up to three screen textures: a game-over shot, and two shots taken when the effect
 * count reaches each threshold. Each capture is skipped if its texture is already held. Each waits
 * 0.15 s, hides the ResultsHandler canvases if one exists, grabs the frame at the end of the
 * frame, then shows the canvases again. GetGameplayScreen returns the 30-effect shot if there is
 * one, then the 25-effect shot, then the game-over shot.
 */
using System.Collections;
using UnityEngine;
public class Screenshot : MonoBehaviour
{
    enum ScreenType
    {
        gameover, on25, on30
    };
    Texture2D screenshot;
    Texture2D on25Effects;
    Texture2D on30Effects;
    public Texture2D GetScreenshot()
    {
        return screenshot;
    }
    public Texture2D GetGameplayScreen()
    {
        if (on30Effects != null)
        {
            return on30Effects;
        }
        if (on25Effects != null)
        {
            return on25Effects;
        }
        return screenshot;
    }

    public void TakeScreenshot()
    {
        if (screenshot == null)
        {
            StartCoroutine(_Screenshot(ScreenType.gameover));
        }
    }
    public void Take25Effects()
    {
        if (on25Effects == null)
        {
            StartCoroutine(_Screenshot(ScreenType.on25));
        }
    }
    public void Take30Effects()
    {
        if (on30Effects == null)
        {
            StartCoroutine(_Screenshot(ScreenType.on30));
        }
    }

    IEnumerator _Screenshot(ScreenType type)
    {
        yield return new WaitForSeconds(0.15f);
        var hud = FindObjectOfType<ResultsHandler>();
        if (hud != null)
        {
            hud.SetCanvases(false);
        }
        // The hidden canvases leave the rendered frame by this point, and
        // CaptureScreenshotAsTexture needs to be called at the end of the frame.
        yield return new WaitForEndOfFrame();
        if (type == ScreenType.gameover)
        {
            screenshot = ScreenCapture.CaptureScreenshotAsTexture();
        }
        else if (type == ScreenType.on25)
        {
            on25Effects = ScreenCapture.CaptureScreenshotAsTexture();
        }
        else if (type == ScreenType.on30)
        {
            on30Effects = ScreenCapture.CaptureScreenshotAsTexture();
        }
        if (hud != null)
        {
            hud.SetCanvases(true);
        }
    }

    public void DestroyScreenshot()
    {
        if (screenshot != null)
        {
            Destroy(screenshot);
        }
        if (on25Effects != null)
        {
            Destroy(on25Effects);
        }
        if (on30Effects != null)
        {
            Destroy(on30Effects);
        }
    }
    /// <summary>
    /// Coroutines stop first, so no capture can store a texture after the stored ones are
    /// destroyed.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        DestroyScreenshot();
    }
}
