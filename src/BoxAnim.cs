/*
 * Shows a tutorial popup. On start it logs step 16 or 20 in two tutorial scenes. It then shows the
 * popup after 1 + delay seconds, or waits for a body-layer collider to enter its trigger. Show
 * pauses game time, fades the background in and scales the panel up. Hide reverses both and
 * restores time only when the panel's hide animation completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoxAnim : MonoBehaviour
{
	public float delay;

	public SLayout bg;

	public SLayout panel;

	public bool useTrigger;

	public GameObject toDisable;

	private bool showed;

	private void Start()
	{
		if (SceneManager.GetActiveScene().name == "Tutorial_3.1")
		{
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(16);
		}
		if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
		{
			AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(20);
		}
		if (!useTrigger)
		{
			Invoke("Show", 1f + delay);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// OR-ing the collider's layer bit into the mask leaves it unchanged only if that bit is
		// already set. With mask 0b0100, layer 2 keeps it equal, while layer 3 makes 0b1100 and
		// fails.
		bool onBodyLayer = GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer));
		if (!showed && onBodyLayer)
		{
			// showed makes the trigger path open the popup at most once.
			showed = true;
			if (toDisable != null)
			{
				toDisable.SetActive(false);
			}
			Show();
		}
	}

	private void Show()
	{
		// The game stays paused until Hide's completion callback on the panel sets timeScale back
		// to 1.
		Time.timeScale = 0f;
		bg.gameObject.SetActive(true);
		bg.color = new Color(1f, 1f, 1f, 0f);
		bg.Animate(0.15f, delegate
		{
			bg.color = new Color(1f, 1f, 1f, 1f);
		});
		panel.gameObject.SetActive(true);
		panel.scale = 0f;
		panel.Animate(0.15f, delegate
		{
			panel.scale = 1f;
		});
	}

	public void Hide()
	{
		if (bg.isAnimating)
		{
			bg.CancelAnimations();
		}
		bg.Animate(0.15f, delegate
		{
			bg.color = new Color(1f, 1f, 1f, 0f);
		}, delegate
		{
			bg.gameObject.SetActive(false);
		});
		if (panel.isAnimating)
		{
			panel.CancelAnimations();
		}
		panel.Animate(0.15f, delegate
		{
			panel.scale = 0f;
		}, delegate
		{
			panel.gameObject.SetActive(false);
			Time.timeScale = 1f;
		});
	}
}
