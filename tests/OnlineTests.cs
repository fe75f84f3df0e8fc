// J20–J21: finding an opponent in the "Load" scene and the online match. Photon here has one player, so no
// opponent ever joins by itself; where a test needs one, it delivers the opponent's messages (its RPCs and the
// room callbacks) to the game's objects, as the network would.
using System;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;

namespace Tests
{
	public class OnlineTests : FightTest
	{
		/// <summary>From the menu, the online Play of the character store, as a player starts a match with a friend.</summary>
		void PlayOnline()
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 2", "click PlayFriend", "wait 1", "click Play", "wait 1");
			Assert.Equal("Load", Scene());
		}

		static Player Opponent()
		{
			var p = (Player)Activator.CreateInstance(typeof(Player), true);
			p.NickName = "Opponent";
			return p;
		}

		/// <summary>An RPC of the opponent's copy of this object, arriving here.</summary>
		static void FromOpponent(Component target, string method, params object[] args) { PhotonView.Get(target).RPC(method, RpcTarget.All, args); }

		/// <summary>In the search, an opponent joins the room and sends its avatar and upgrades: the arena loads.</summary>
		void OpponentJoins()
		{
			PlayOnline();
			Run("wait 3");
			var launcher = UnityEngine.Object.FindObjectOfType<Launcher>();
			launcher.OnPlayerEnteredRoom(Opponent());
			FromOpponent(UnityEngine.Object.FindObjectOfType<AvatarManager>(), "SetAvatar", 2, HeroType.Joker.ToString());
			FromOpponent(launcher, "SetUpgradeSettings", "{}", 2);
			Run("wait 1.1");
		}

		[Fact]
		public void J21_TheOnlineMatchSpawnsTheFighterThroughPhotonCountsDownAndStarts()
		{
			OpponentJoins();
			Assert.Equal("Arena 1", Scene());
			int errors = Debug.errorCount;
			Run("wait 0.5");
			var fighter = PhotonView.Get(Person.Player.LocalPlayerInstance);
			Assert.True(fighter.IsMine);
			Assert.Equal(1001, fighter.ViewID);
			Assert.DoesNotContain("text Counter", Screen());
			FromOpponent(UnityEngine.Object.FindObjectOfType<MultiplayerManager>(), "Loaded", 2);
			Run("wait 0.5");
			Assert.Contains("text Counter: 3", Screen());
			Run("wait 3.5");
			var screen = Screen();
			Assert.DoesNotContain("text Counter", screen);
			Assert.Contains("text Timer: 59", screen);
			Assert.Equal(errors, Debug.errorCount);
		}

		/// <summary>The opponent has loaded the arena too, and the countdown has ended.</summary>
		void MatchStarted()
		{
			OpponentJoins();
			Run("wait 0.5");
			FromOpponent(UnityEngine.Object.FindObjectOfType<MultiplayerManager>(), "Loaded", 2);
			Run("wait 4");
		}

		[Fact]
		public void TheOpponentLeavingTheSearchOpensANewRoomAndLeavingTheMatchWinsIt()
		{
			PlayOnline();
			Run("wait 3");
			var launcher = UnityEngine.Object.FindObjectOfType<Launcher>();
			var room = PhotonNetwork.CurrentRoom;
			launcher.OnPlayerEnteredRoom(Opponent());
			Assert.False(room.IsOpen);
			launcher.OnPlayerLeftRoom(Opponent());
			Run("wait 0.2");
			Assert.True(PhotonNetwork.InRoom);
			Assert.NotSame(room, PhotonNetwork.CurrentRoom);
			Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
			Assert.Equal("Load", Scene());

			PlayerLoop.Reset();
			MatchStarted();
			UnityEngine.Object.FindObjectOfType<MultiplayerManager>().OnPlayerLeftRoom(Opponent());
			Run("wait 1");
			var screen = Screen();
			Assert.Contains("text Status: Player left", screen);
			Assert.Contains("text UnderCoinsPoints: +30", screen);
		}

		[Fact]
		public void ADisconnectDuringTheMatchGoesToTheMenu()
		{
			MatchStarted();
			Application.internetReachability = NetworkReachability.NotReachable;
			Run("wait 9");
			Assert.Equal("Arena 1", Scene());
			Run("wait 2");
			Assert.Equal("Menu", Scene());
		}

		[Fact]
		public void ARematchPassesThroughMultiResetBackToTheSameArena()
		{
			MatchStarted();
			PlayerGlobalSettings.Instance.lastLevel = Scene();
			PhotonNetwork.LoadLevel("MultiReset");
			Run("wait 0.1");
			Assert.Equal("Arena 1", Scene());
			Assert.True(PhotonView.Get(Person.Player.LocalPlayerInstance).IsMine);
		}

		[Fact]
		public void WithTheNetworkUnreachableTheBotMatchShownAsOnlineStartsAtOnce()
		{
			PlayOnline();
			Application.internetReachability = NetworkReachability.NotReachable;
			Run("wait 3.5");
			Assert.True(Scene().StartsWith("Level"), Scene());
			Assert.False(PhotonNetwork.IsConnected);
			Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
		}

		[Fact]
		public void BackDuringTheSearchDisconnectsAndGoesToTheMenu()
		{
			PlayOnline();
			Run("wait 3", "click Back", "wait 0.5");
			Assert.Equal("Menu", Scene());
			Assert.False(PhotonNetwork.IsConnected);
		}

		[Fact]
		public void J20_OnlinePlayCreatesARoomSwapsUpgradesAndWithNobodyInTimeFallsBackToABotMatchShownAsOnline()
		{
			PlayOnline();
			Run("wait 3");
			Assert.True(PhotonNetwork.InRoom);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<AvatarManager>().avatarPlayer.sprite);
			Assert.True(PlayerGlobalSettings.Instance.isFromPvp);
			Assert.Contains("text SearchText: SEARCHING FOR ENEMY...", Screen());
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
