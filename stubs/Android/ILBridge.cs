// Stand-in for the Android ad bridge class org.roid.sharp.ILBridge (the native side is not available here):
// banner and interstitial requests print a line; a rewarded video reports itself watched at once by sending
// videoSuccess to the GGManager object, as the native side does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AndroidJavaClassName("org.roid.sharp.ILBridge")]
	public static class ILBridge
	{
		/// <summary>The requests the game made, oldest first.</summary>
		public static readonly List<string> Requests = new List<string>();

		static void Request(string what) { Requests.Add(what); Console.WriteLine("[ads] " + what); }
		public static void mediaLoadInter() { Request("interstitial"); }
		public static void mediaLoadBanner(bool isTop) { Request(isTop ? "banner top" : "banner bottom"); }
		public static void mediaHideBanner() { Request("hide banner"); }
		public static int getMediaFlag() { return 0; }
		public static void exit(AndroidJavaObject activity) { Request("exit"); Application.Quit(); }
		public static void mediaLoadVideo()
		{
			Request("rewarded video");
			GameObject.Find("GGManager")?.SendMessage("videoSuccess", SendMessageOptions.DontRequireReceiver);
		}
	}
}
