// Ads: AdsModel and GGManager ask the Android bridge stand-in for a banner, an interstitial or a video; a
// watched video comes back as videoSuccess on the GGManager object, which pays through the caller's callback.
using System.IO;
using Ragdoll.Roulette;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AdsTests : GameTest
	{
		void StartInMenu(bool noAds)
		{
			// A returning player's settings: with tutorialsFinished 2 and gdpr given, the boot
			// goes on to the menu, and noAds is written as the JSON literal true or false.
			File.WriteAllText(Path.Combine(SaveFolder, "settings.json"), "{\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true, \"noAds\": " + (noAds ? "true" : "false") + "}");
			Start();
			Run("wait 2");
			Assert.Equal("Menu", Scene());
			// The boot's and the menu's own requests are dropped, so each test compares only the
			// ones its own calls add.
			ILBridge.Requests.Clear();
		}

		[Fact]
		public void BannerInterstitialAndARewardedVideoThatPaysThroughItsCallback()
		{
			StartInMenu(false);
			int points = PlayerGlobalSettings.Instance.Points;
			// Called with 0 to read the current rare chance before any ad, so the later reading
			// shows whether the shown ads raised it.
			float rareChance = RouletteModManager.instance.AddShowedAdsChanceToRare(0);
			AdsModel.Instance.ShowBanner(true);
			GGManager.showAD(GGAdPlacement.onRoundEnd);
			AdsModel.Instance.ShowVideoForReward(() => PlayerGlobalSettings.Instance.Points += 100);
			Assert.Equal(new[] { "banner bottom", "interstitial", "rewarded video" }, ILBridge.Requests);
			// The video pays once, 100 points, through the callback given to ShowVideoForReward.
			Assert.Equal(points + 100, PlayerGlobalSettings.Instance.Points);
			Assert.True(RouletteModManager.instance.AddShowedAdsChanceToRare(0) > rareChance);
		}

		[Theory]
		[InlineData(false, new[] { "banner bottom", "rewarded video", "rewarded video", "rewarded video" })]
		[InlineData(true, new[] { "hide banner", "rewarded video" })]
		public void NoAdsHidesTheBannerAndSkipsTheWinAndFleeVideosButKeepsRewardedOnes(bool noAds, string[] requests)
		{
			StartInMenu(noAds);
			int paid = 0;
			AdsModel.Instance.ShowBanner(true);
			AdsModel.Instance.ShowVideoForReward(() => paid++);
			AdsModel.Instance.ShowUnityWinVideo(() => paid++);
			AdsModel.Instance.ShowUnityFleeVideo(() => paid++);
			Assert.Equal(requests, ILBridge.Requests);
			// paid is 3 in both rows: with noAds the win and flee videos are not requested, yet
			// their callbacks still pay.
			Assert.Equal(3, paid);
		}
	}
}
