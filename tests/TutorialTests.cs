// The tutorials. A fresh save goes from the consent through "Tutorial 1" and "Tutorial 2" to the menu; the
// menu tutorial's store step plays "Tutorial_3.1", which leads to "Tutorial_3.2" and the menu; SkipButton skips.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class TutorialTests : GameTest
	{
		readonly StringWriter log = new StringWriter();
		readonly TextWriter console = Console.Out;

		public TutorialTests() { Console.SetOut(log); }

		public override void Dispose()
		{
			Console.SetOut(console);
			base.Dispose();
		}

		/// <summary>The tutorial steps the game logged (DevToDevController.LogTutorialStep), in order.</summary>
		int[] Steps()
		{
			return Regex.Matches(log.ToString(), @"LogTutorialStep -+:(-?\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		}

		static PlayerGlobalSettings Saved { get { return PlayerGlobalSettings.Instance; } }

		void StartFresh()
		{
			Start();
			Run("click Accept", "wait 2");
			Assert.Equal("Tutorial 1", Scene());
		}

		/// <summary>Fights the dummy with the gun: take it, fire, and two bullets hit.</summary>
		void TakeGunAndKill(string player)
		{
			Run("touch MachineGun " + player, "aim 1 0", "wait 1", "aim 0 0",
				"hit MachineGunBullet(Clone) Enemy", "hit MachineGunBullet(Clone) Enemy", "wait 1");
		}

		[Fact]
		public void AFreshSaveGoesThroughTheFirstTwoTutorialsToTheMenu()
		{
			StartFresh();
			Run("wait 1");
			Assert.Contains("text MoveText: 控制和移动", Screen());
			Run("click LeftJoystick", "wait 1");
			Assert.Contains("text JumpText: 跳", Screen());
			Run("click JumpButton", "touch MachineGun Player", "wait 0.5", "touch FireZone Player", "wait 1");
			Assert.Contains("text FireText: 控制和移动", Screen());
			TakeGunAndKill("Player");
			Assert.False(GameObject.Find("Wall").transform.position.y >= 3f);
			Run("hit Saw Player", "wait 5");
			Assert.Equal("Tutorial 2", Scene());

			Run("touch GunZone Player");
			TakeGunAndKill("Player");
			Run("touch FloorButton Player", "wait 1");
			Assert.True(GameObject.Find("Door").transform.position.y < 0f);
			// The dead player's slow motion: the dummy's body lying in the skip box ends it and opens the win panel before
			// the death's own two seconds are up.
			Run("hit Trampoline Player", "wait 1", "hit Thorns Player", "touch SkipZone Enemy 1", "wait 1.5");
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("button Next", Screen());
			Run("wait 5");
			Assert.Contains("button Claim", Screen());
			Run("click Claim", "wait 3");
			Assert.Equal("Menu", Scene());
			Assert.Equal(1, Saved.TutorialsFinished);
			Assert.Equal(new[] { -1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, Steps());
		}

		[Fact]
		public void TheTutorialTrampolineAndThornsThrowTheFirstBodyThatTouchesThemOnceTheDummysToo()
		{
			StartFresh();
			Run("wait 3", "click Skip", "wait 1");
			Assert.Equal("Tutorial 2", Scene());
			var chest = GameObject.Find("Enemy").GetComponent<Rigidbody2D>();
			Run("hit Trampoline Enemy");
			Assert.Equal(new Vector2(1f, 2f).normalized * 20f, chest.velocity);
			Run("wait 1");
			Assert.Equal(0.3f, Time.timeScale); // the slow motion the trampoline starts
			Run("hit Trampoline Enemy", "wait 0.1");
			Assert.Equal(0.3f, Time.timeScale); // and starts only once
			Run("hit Thorns Enemy");
			Assert.Equal(Vector2.up * 5f, chest.velocity);
			chest.velocity = Vector2.zero;
			Run("hit Thorns Enemy");
			Assert.Equal(Vector2.zero, chest.velocity);
		}

		[Fact]
		public void TheStoreStepsTutorialsChooseTheControlsAndEndInTheMenuWithTheTutorialsFinished()
		{
			StartFresh();
			SceneManager.LoadScene("Tutorial_3.1");
			Run("wait 3");
			Assert.Contains("text DisarmPopupTitle: 如何解除武器", Screen());
			Run("click CloseDisarmPopup", "wait 1");
			var hint = GameObject.Find("DisarmText");
			var player = Person.Player.LocalPlayerInstance.name;
			TakeGunAndKill(player);
			Assert.False(hint.activeSelf);
			Run("wait 8");
			Assert.Equal("Tutorial_3.2", Scene());

			Run("wait 2", "click FloatJoysticks", "wait 1");
			Assert.Equal(1, Saved.ControlsType);
			player = Person.Player.LocalPlayerInstance.name;
			Run("touch Teleport " + player);
			TakeGunAndKill(player);
			Run("wait 8", "click Upgrades", "wait 1", "click Weapon1", "wait 1", "click UpgradeBuyCoins", "wait 1");
			Assert.True(GameObject.Find("ExitArrow").activeSelf);
			Run("click Exit", "wait 3");
			Assert.Equal("Menu", Scene());
			Assert.Equal(2, Saved.TutorialsFinished);
			Assert.Equal(new[] { 16, 18, 19, 20, 22, 21, 23, 24, 25 }, Steps().SkipWhile(s => s != 16).ToArray());
		}
		[Fact]
		public void SkipShowsAfterItsWaitTheFirstSkipGoesToTutorial2AndTheSecondPaysThePrizeInTheMenu()
		{
			StartFresh();
			Run("wait 1");
			Assert.DoesNotContain("button Skip", Screen());
			Run("wait 2", "click Skip", "wait 1");
			Assert.Equal("Tutorial 2", Scene());
			Run("click Skip");
			Assert.Equal("Tutorial 2", Scene());
			Run("wait 3", "click Skip", "wait 1");
			Assert.Equal("Menu", Scene());
			Assert.Equal(1, Saved.TutorialsFinished);
			Assert.Equal(1020, Saved.Points);
			// Skipped tutorials log their start steps only, never their ends (5, 10).
			Assert.Equal(new[] { -1, 6 }, Steps());
		}
	}
}
