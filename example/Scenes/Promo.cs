// The cross-promotion buttons (LavaNativeAdHolder) for the menu's canvas, and the share component (SocialShare)
// that the boot scene's FacebookController holds. The buttons fetch over FTP only when PROMO_FTP_HOST names a
// server on this machine; without it they show what persistentDataPath keeps.
using System;
using AnalyticsModule;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Promo
	{
		public const int Buttons = 2;

		public static LavaNativeAdHolder Build(Transform canvas)
		{
			var holder = Example.Build.Image("PromoHolder", canvas).gameObject.AddComponent<LavaNativeAdHolder>();
			holder.timeOut = 5;
			holder.download = Environment.GetEnvironmentVariable("PROMO_FTP_HOST") != null;
			holder.buttons = new GameObject[Buttons];
			for (int i = 0; i < Buttons; i++)
			{
				var button = Example.Build.Button("PromoButton" + i, holder.transform);
				button.GetComponent<Image>().sprite = null;
				holder.buttons[i] = button.gameObject;
			}
			return holder;
		}

		public static SocialShare Share(FacebookController facebook)
		{
			return facebook.share = facebook.gameObject.AddComponent<SocialShare>();
		}
	}
}
