/*
 * Base class for screens that open store and policy pages, play one-off sounds and mark a
 * scene-persistent anchor object. The interstitial and banner calls do nothing here.
 */
using UnityEngine;
using Photon.Pun;

public class BaseViewPresenter : MonoBehaviourPunCallbacks
{
	public virtual void PressMoreGames()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}


	public virtual void RateThisGame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}


	public virtual void PressInfo() => Application.OpenURL("https://studio.example/policies/");


	public virtual void PressForInterstitial() { }


	public void ShowBanner(bool show) { }


	public void SetBannerPosition(bool top) { }

	public static void PlayTempSound(AudioClip clip)
	{
		GameObject go = new GameObject("TempSound");

		AudioSource audio = go.AddComponent<AudioSource>();
		audio.loop = false;
		audio.playOnAwake = false;
		audio.clip = clip;
		audio.Play();

		// The temporary object is removed once the clip's length in seconds has passed, so each
		// call cleans up after itself.
		Destroy(go, clip.length);
	}

	protected virtual void DropAnchor()
	{
		// The lookup is by name, so only one anchor is ever created, and it survives scene loads.
		if (GameObject.Find("Anchor") == null)
		{
			GameObject anchor = new GameObject();
			anchor.name = "Anchor";
			DontDestroyOnLoad(anchor);
		}
	}

	protected virtual bool IsAnchorExists()
	{
		return GameObject.Find("Anchor") != null;
	}
}
