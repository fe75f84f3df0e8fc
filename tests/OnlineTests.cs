// J20–J21: finding an opponent in the "Load" scene and the online match. Photon here has one player, so no
// opponent ever joins by itself; where a test needs one, it delivers the opponent's messages (its RPCs and the
// room callbacks) to the game's objects, as the network would.
using System;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll.Settings;
using UnityEngine;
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

		[Fact]
		public void J20_OnlinePlayCreatesARoomSwapsUpgradesAndWithNobodyInTimeFallsBackToABotMatchShownAsOnline()
		{
			PlayOnline();
			Run("wait 3");
			Assert.True(PhotonNetwork.InRoom);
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
