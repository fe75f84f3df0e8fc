// Stand-in for Photon Realtime's Player, Room, RoomOptions, TypedLobby, AppSettings, RaiseEventOptions,
// the callback interfaces and DisconnectCause (Photon is not available here).
using System;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
	public class Player
	{
		internal Player() { }

		/// <summary>-1 until this player joins a room; the room's creator is actor 1.</summary>
		public int ActorNumber { get; internal set; } = -1;
		public string NickName { get; set; } = "";
	}

	public class Room
	{
		internal Room() { }

		public bool IsOpen { get; set; } = true;
		public bool IsVisible { get; set; } = true;
	}

	public class RoomOptions
	{
		public byte MaxPlayers;
	}

	public class TypedLobby { }

	[Serializable]
	public class AppSettings
	{
		public string AppVersion;
	}

	public enum ReceiverGroup { All }

	public enum EventCaching { AddToRoomCache }

	public class RaiseEventOptions
	{
		public ReceiverGroup Receivers;
		public EventCaching CachingOption;
	}

	public enum DisconnectCause { ExceptionOnConnect, ClientTimeout, DisconnectByClientLogic }

	public interface IInRoomCallbacks
	{
		void OnPlayerEnteredRoom(Player newPlayer);
		void OnPlayerLeftRoom(Player otherPlayer);
	}

	public interface IOnEventCallback
	{
		void OnEvent(EventData photonEvent);
	}
}
