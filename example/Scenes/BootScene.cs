// Build index 0: the boot scene with SceneSelector, the consent popup (GDPR), SelectorEnabler and the
// controllers that survive scene changes.
using AnalyticsModule;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class BootScene
	{
		public static void Build()
		{
			Scenes.Camera();
			// GlobalController gets the settings and the achievement, quest and publish data, and
			// its Screenshot and NotificationWrapper sit on its own object.
			var global = Example.Build.Add<GlobalController>("GlobalController");
			global.useAds = true;
			global.gameSettings = GameAssets.Settings();
			global.achievements = Example.Build.Asset<AchievementListData>("AchievementListData");
			// AchievementListData reads rankData.data to turn rankStars into a rank and the stars
			// inside it, so the list needs the RankData table set here before any rank is asked
			// for.
			global.achievements.images = Example.Build.Asset<AchievementImages>("AchievementImages");
			global.achievements.rankData = Example.Build.Asset<RankData>("RankData");
			global.dailyQuest = Example.Build.Asset<DailyQuestList>("DailyQuestList");
			global.publish = ScriptableObject.CreateInstance<PublishReferences>();
			global.screenshot = global.gameObject.AddComponent<Screenshot>();
			global.notifications = global.gameObject.AddComponent<NotificationWrapper>();

			GGManager.GetInstance();
			var audio = Example.Build.Add<AudioManager>("AudioManager");
			audio.audioFiles = Example.Build.Asset<AudioFiles>("AudioFiles");
			var analytics = Example.Build.Add<AnalyticsModuleManager>("AnalyticsModuleManager");
			analytics.devToDev = analytics.gameObject.AddComponent<DevToDevController>();
			analytics.facebook = analytics.gameObject.AddComponent<FacebookController>();
			// Promo.Share adds SocialShare to the FacebookController's object and stores it in the
			// controller's share field.
			Promo.Share(analytics.facebook);
			Example.Build.Add<Ragdoll.Roulette.RouletteModManager>("RouletteModManager");

			var canvas = Example.Build.Canvas("Canvas");
			var loading = Example.Build.Text("Loading", canvas.transform, "Loading...");
			// The loading text starts hidden; it becomes SelectorEnabler's "objects" below.
			loading.gameObject.SetActive(false);
			var popup = Example.Build.Go("ConsentPopup", canvas.transform, typeof(RectTransform));
			Example.Build.Text("ConsentText", popup.transform, "We use your data to show ads and improve the game. Do you agree?");
			// GDPR goes on the popup's parent, the canvas, rather than on the popup, and holds the
			// popup in its popup field.
			var gdpr = popup.transform.parent.gameObject.AddComponent<GDPR>();
			gdpr.popup = popup;
			gdpr.acceptButton = Example.Build.Button("Accept", popup.transform);

			Offers();

			// The selector holds the GDPR component built above, so the consent popup has to exist
			// before this line.
			var selector = Example.Build.Add<SceneSelector>("SceneSelector");
			selector.gdpr = gdpr;
			var enabler = selector.gameObject.AddComponent<SelectorEnabler>();
			enabler.selector = selector;
			Example.Build.Set(enabler, "objects", new[] { loading.gameObject });
		}

		/// <summary>The post-match offers (CustomOffer), on their own canvas that survives scene loads.</summary>
		static void Offers()
		{
			var canvas = Example.Build.Canvas("OfferCanvas");
			// CustomOffer sits on the offer canvas and holds that canvas as current.
			var offer = canvas.gameObject.AddComponent<Ragdoll.Offers.CustomOffer>();
			offer.current = canvas;
			// Each call makes a RectTransform banner under the offer canvas with two buttons named
			// by accept and decline and a text named after the banner.
			Ragdoll.Offers.OfferProperty Banner(string name, string accept, string decline, string text)
			{
				var banner = Example.Build.Go(name, canvas.transform, typeof(RectTransform));
				return new Ragdoll.Offers.OfferProperty
				{
					banner = banner,
					accept = Example.Build.Button(accept, banner.transform),
					decline = Example.Build.Button(decline, banner.transform),
					text = Example.Build.Text(name + "Text", banner.transform, text),
				};
			}
			offer.moreChanceProperty = Banner("MoreChanceBanner", "MoreChanceWatch", "MoreChanceDecline", "One more chance? Watch a video to get your health back.");
			offer.rateGameProperty = Banner("RateBanner", "RateYes", "RateNo", "Do you like the game? Rate it!");
			offer.characterRentProperty = Banner("RentBanner", "RentWatch", "RentDecline", "");
		}
	}
}
