// The rank after an online win, finding an opponent in the "Load" scene and the online match. Photon
// here has one player, so no opponent ever joins by itself; where a test needs one, the host's `peer` commands
// bring the other player's messages over the network: it joins the room, sends its avatar, upgrades, RPCs and
// events, spawns its fighter, leaves.
using Photon.Pun;
using Ragdoll.Settings;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class OnlineTests : FightTest
	{
		/// <summary>From the menu, the online Play of the character store, as a player starts a match with a friend.</summary>
		void PlayOnline(string mode = "PlayFriend")
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 2", "click " + mode, "wait 1", "click Play", "wait 1");
			Assert.Equal("Load", Scene());
		}

		/// <summary>In the search, an opponent joins the room and sends its avatar and upgrades.</summary>
		static readonly string[] Joins = { "peer join Rival", "peer rpc AvatarManager SetAvatar 2 Joker", "peer rpc Launcher SetUpgradeSettings {} 2" };

		/// <summary>In the search, an opponent joins: the arena loads.</summary>
		void OpponentJoins()
		{
			PlayOnline();
			Run("wait 3");
			Run(Joins);
			Run("wait 1.1");
		}

		/// <summary>The opponent's fighter arrives and it has loaded the arena too.</summary>
		const string OpponentLoaded = "peer spawn Joker EnemySpawn", OpponentReady = "peer rpc GameManager Loaded 2";

		[Fact]
		public void TheOnlineMatchSpawnsTheFighterThroughPhotonCountsDownAndStarts()
		{
			OpponentJoins();
			Assert.Equal("Arena 1", Scene());
			int errors = Debug.errorCount;
			Run("wait 0.5");
			var fighter = PhotonView.Get(Person.Player.LocalPlayerInstance);
			Assert.True(fighter.IsMine);
			Assert.Equal(1001, fighter.ViewID);
			Assert.DoesNotContain("text Counter", Screen());
			Run(OpponentLoaded, OpponentReady, "wait 0.5");
			Assert.Contains("text Counter: 3", Screen());
			Assert.False(PhotonView.Get(GameObject.Find("Joker(Clone)")).IsMine);
			Run("wait 3.5");
			var screen = Screen();
			Assert.DoesNotContain("text Counter", screen);
			Assert.Contains("text Timer: 59", screen);
			Assert.Contains("text Right1HP: 100", screen);
			Assert.Equal(errors, Debug.errorCount);
		}

		/// <summary>The opponent has loaded the arena too, and the countdown has ended.</summary>
		void MatchStarted()
		{
			OpponentJoins();
			Run("wait 0.5", OpponentLoaded, OpponentReady, "wait 4");
		}

		[Fact]
		public void TheOpponentLeavingTheSearchOpensANewRoomWhereTheNextOneStartsTheMatchAndLeavingTheMatchWinsIt()
		{
			PlayOnline();
			Run("wait 3");
			var room = PhotonNetwork.CurrentRoom;
			Run("peer join Rival", "wait 0.1");
			Assert.False(room.IsOpen);
			Run("peer leave", "wait 2");
			Assert.True(PhotonNetwork.InRoom);
			Assert.NotSame(room, PhotonNetwork.CurrentRoom);
			Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
			Assert.Equal("Load", Scene());
			Run(Joins);
			Run("wait 0.5", "peer leave", "wait 2");   // it had sent its upgrades, and leaves before the arena loads
			Assert.Equal("Load", Scene());
			Run(Joins);
			Run("wait 1.1");
			Assert.Equal("Arena 1", Scene());

			PlayerLoop.Reset();
			MatchStarted();
			Run("peer leave", "wait 1");
			var screen = Screen();
			Assert.Null(GameObject.Find("Joker(Clone)"));
			Assert.Contains("text Status: Player left", screen);
			Assert.Contains("text UnderCoinsPoints: +30", screen);
		}

		[Fact]
		public void ADisconnectDuringTheMatchGoesToTheMenu()
		{
			MatchStarted();
			Run("network off", "wait 9");
			Assert.Equal("Arena 1", Scene());
			Run("wait 2");
			Assert.Equal("Menu", Scene());
			Run("click PlayBot", "wait 1", "click Play", "wait 5");   // a bot match from the menu searches nobody
			Assert.True(Scene().StartsWith("Level"), Scene());
		}

		[Fact]
		public void WhenBothPlayersHoldTheSameGunTheMasterMakesBothDropIt()
		{
			MatchStarted();
			Run("touch MachineGun Man(Clone)", "peer rpc Joker(Clone) GetGun 1", "wait 0.1"); // the other player took it at the same time
			Assert.Null(Me.gunPos.gunRB);
			Assert.Null(GameObject.Find("Joker(Clone)").GetComponent<GunPosition>().gunRB);
		}

		/// <summary>The player shoots the opponent dead, and the opponent's side counts the round as lost.</summary>
		void WinOnlineRound()
		{
			var opponent = GameObject.Find("Joker(Clone)").GetComponent<Person.Player>();
			Run("touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			for (int i = 0; i < 40 && opponent.health > 0; i++) Run("hit MachineGunBullet(Clone) Joker(Clone)", "wait 0.1");
			Assert.True(opponent.health <= 0);
			Run("aim 0 0", "wait 3", "peer rpc GameManager AddWinCount 2 False", "wait 3");
		}

		[Fact]
		public void AWonRoundIsARematchThroughMultiResetInTheSameArenaAndAfterTheMatchBothPlayersEventsStartTheNext()
		{
			MatchStarted();
			WinOnlineRound();
			Assert.Equal("Arena 1", Scene());
			Assert.Equal(100, Me.health);
			Assert.True(PhotonView.Get(Person.Player.LocalPlayerInstance).IsMine);
			Assert.Equal(1, PlayerGlobalSettings.Instance.matchData[1]);
			Run("wait 0.5", OpponentLoaded, OpponentReady, "wait 4");
			WinOnlineRound();
			Run("click Next", "wait 1");
			Assert.Contains("text Status: Waiting for other player", Screen());
			Run("peer event 0 2 -1", "wait 2", OpponentLoaded, OpponentReady, "wait 0.5");
			var screen = Screen();
			Assert.DoesNotContain("button Next", screen);
			Assert.Contains("text Counter: 3", screen);
		}

		[Fact]
		public void WithTheNetworkUnreachableTheBotMatchShownAsOnlineStartsAtOnce()
		{
			PlayOnline();
			Run("network off", "wait 3.5");
			Assert.True(Scene().StartsWith("Level"), Scene());
			Assert.False(PhotonNetwork.IsConnected);
			Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
		}

		[Fact]
		public void BackDuringTheSearchDisconnectsAndGoesToTheMenu()
		{
			PlayOnline("PlayOneBotOnline");   // one bot as if online searches as well
			Run("wait 3", "click Back", "wait 0.5");
			Assert.Equal("Menu", Scene());
			Assert.False(PhotonNetwork.IsConnected);
		}

		[Fact]
		public void AnOnlineWinAddsARankStarShownAtTheClaimAndTheServerGivesTheStatisticsBackAtTheNextLogIn()
		{
			var opponent = ScriptableObject.CreateInstance<BotOjbect>();   // the bot match's bot is Man
			opponent.currentBot = ScriptableObject.CreateInstance<UnityEngine.UI.Extensions.CharacterStore.CharacterObject>();
			LoadManager.Save(opponent, "Bot", UnityEngine.UI.Extensions.Managers.PathManager.GetBotPath());
			PlayOnline();
			Run("wait 15");
			Assert.Equal("Level 1", Scene());
			WinRound();
			WinRound();
			Assert.Equal(1, GlobalController.instance.achievements.rankStars);
			Run("wait 4.5");
			Assert.Equal(0, Active("StarAppear(Clone)"));
			Run("click Claim", "wait 5");
			Assert.Equal(1, Active("StarAppear(Clone)"));
			Restart();
			Run("wait 3");
			Assert.Equal(1, GlobalController.instance.achievements.rankStars);
			Assert.Equal(1, PlayFabStats.instance.GetStatistic(StatName.multiPlay));
		}

		[Fact]
		public void AnOnlineLossThatDropsARankKeepsTheLowerRanksStarsAndCountsNoRankUp()
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(SaveFolder, "dailyQuests.json"),   // today's quests: rank up, and two more
				"{\"day\": \"" + System.DateTime.Now.Date.ToString("s") + "\", \"todaysQuests\": [33, 0, 1], \"statusList\": [{\"questIndex\": 33}, {\"questIndex\": 0}, {\"questIndex\": 1}]}");
			PlayOnline();
			GlobalController.instance.achievements.rankStars = 3;   // the first star of the second rank
			Run("wait 15");
			LoseRound();
			LoseRound();
			Assert.Equal(2, GlobalController.instance.achievements.rankStars);
			Run("wait 1.5", "click Claim", "wait 5");
			var badge = Object.FindObjectOfType<RankBadge>();
			Assert.True(badge.r25_21.holder.activeSelf);
			Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(badge.r25_21.images, i => i.enabled));
			Assert.Equal(0, DailyQuestData.Instance.statusList.Find(q => q.questIndex == 33).points);
		}

		[Fact]
		public void OnlinePlayCreatesARoomSwapsUpgradesAndWithNobodyInTimeFallsBackToABotMatchShownAsOnline()
		{
			PlayOnline();
			Run("wait 3");
			Assert.True(PhotonNetwork.InRoom);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<AvatarManager>().avatarPlayer.sprite);
			Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
			Assert.Contains("text SearchText: 搜索对手...", Screen());
			Run("wait 7");
			Assert.Equal("Load", Scene());
			Run("wait 5");
			Assert.False(PhotonNetwork.IsConnected);
			Assert.True(Scene().StartsWith("Level"), Scene());
			Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
			Assert.True(StaticSettings.IsThisGameThisBot);
		}
	}
}
