/*
 * A component that shares promotional content. SocialShare posts a configured
 * link to Facebook, or shows a native share sheet with text and a promo image.
 */
using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class SocialShare : MonoBehaviour
{
	private void Start()
	{
		// This must run before PostOnInstagram, which reads Promo.jpg from streaming assets.
		BetterStreamingAssets.Initialize();
	}

	internal void PostToFacebook()
	{
		Uri contentURL = new Uri(GlobalController.instance?.gameSettings.facebookPostLink);
		FB.FeedShare("", contentURL, GlobalController.instance?.gameSettings.facebookLinkText, "", "", null, "", FeedCallback);
	}

	private void FeedCallback(IShareResult result)
	{
	}

	internal void PostOnInstagram()
	{
		// The share sheet attaches the image by file path, so the bundled image is copied to
		// persistent storage on the first call only. Later calls reuse the existing file.
		string imagePath = Application.persistentDataPath + "/Promo/Promo.jpg";
		if (!File.Exists(Application.persistentDataPath + "/Promo/Promo.jpg"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Promo");
			byte[] bytes = BetterStreamingAssets.ReadAllBytes("Promo.jpg");
			File.WriteAllBytes(Application.persistentDataPath + "/Promo" + "/Promo.jpg", bytes);
		}
		ShareSheet shareSheet = new ShareSheet();
		shareSheet.Text = GlobalController.instance?.gameSettings.instagramText;
		shareSheet.AttachImageAtPath(imagePath);
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(shareSheet, null);
	}
}
