// Analytics and sharing: the devtodev counters, SocialShare's Facebook post and share sheet with the promo
// image copied once from the streaming assets, and the screenshot that the results screen saves to share.
using System.IO;
using System.Linq;
using DevToDev.Analytics;
using Facebook.Unity;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Checks the sharing and analytics code from a fight started with the tutorials marked
	/// finished. The first test checks that the Facebook post uses the store link for the app
	/// identifier, that the share sheet gets fixed text plus a promo image copied into the save
	/// folder, and that the devToDev counters rise by the amounts given. The second test shows that
	/// a later share reuses the copy. The third test checks that the results screen's Share saves
	/// the same game-over screenshot to the media library.
	/// </summary>
	public class ShareTests : FightTest
	{
		/// <summary>
		/// Marks the tutorials finished before Start so the game skips them, takes the share
		/// object, then runs 0.1 seconds before any post.
		/// </summary>
		SocialShare StartWithShare()
		{
			FinishedTutorialsSave();
			Start();
			var share = AnalyticsModuleManager.instance.facebook.share;
			Run("wait 0.1");
			return share;
		}

		string CopiedPromo => Path.Combine(SaveFolder, "Promo", "Promo.jpg");

		[Fact]
		public void SharesPostTheLinkAndThePromoImageAndTheCountersCount()
		{
			var share = StartWithShare();
			Assert.True(Analytics.SessionStarted);
			share.PostToFacebook();
			Assert.Equal("https://play.google.com/store/apps/details?id=" + Application.identifier, FB.SharedLinks.Last().ToString());
			share.PostOnInstagram();
			var sheet = NPBinding.Sharing.Shown.Last();
			Assert.Equal("Play with me!", sheet.Text);
			Assert.Equal(CopiedPromo, Path.GetFullPath(sheet.ImagePath));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "Promo.jpg")), File.ReadAllBytes(CopiedPromo));

			var devToDev = AnalyticsModuleManager.instance.devToDev;
			// A missing counter reads as 0, so the asserts compare differences: with 3 wins
			// beforehand, two increments must give 5.
			long Counter(string name) => Analytics.ActiveUser.Data.TryGetValue(name, out var v) ? v : 0;
			long wins = Counter("Wins PvE (Battles)"), coins = Counter("Coins");
			devToDev.IncrementPveWins();
			devToDev.IncrementPveWins();
			devToDev.IncrementCoins(250);
			Assert.Equal(wins + 2, Counter("Wins PvE (Battles)"));
			Assert.Equal(coins + 250, Counter("Coins"));
		}

		[Fact]
		public void TheSecondShareReusesTheCopiedImage()
		{
			var share = StartWithShare();
			share.PostOnInstagram();
			// If the second share copied the image again, the promo's bytes would replace these
			// three and the next assert would fail.
			File.WriteAllBytes(CopiedPromo, new byte[] { 1, 2, 3 });
			share.PostOnInstagram();
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(CopiedPromo));
			Assert.Equal(CopiedPromo, Path.GetFullPath(NPBinding.Sharing.Shown.Last().ImagePath));
		}

		[Fact]
		public void TheResultsShareSavesTheGameOverScreenshotOnceStoragePermissionIsGiven()
		{
			StartLevel();
			WinRound();
			WinRound();
			var shot = GlobalController.instance.screenshot.GetScreenshot();
			Assert.NotNull(shot);
			int saved = NPBinding.MediaLibrary.Saved.Count;
			Run("wait 1.5", "click Share", "click Share"); // the first asks for the storage permission
			// The range allows one save or two, in case the first click saves as well as asking
			// for the permission.
			Assert.InRange(NPBinding.MediaLibrary.Saved.Count, saved + 1, saved + 2);
			Assert.Same(shot, NPBinding.MediaLibrary.Saved.Last());
		}
	}
}
