// Stand-in for Photon PUN 2's PhotonNetwork (Photon is not available here). One player on this machine:
// connecting, matchmaking and rooms answer through the callbacks on a later frame, as over a network; no
// room of another player ever exists, and another player joins this player's room only when the host's
// `peer` commands bring one (OtherJoins, OtherInstantiates, OtherRaisesEvent, OtherLeaves, PhotonView.FromOther).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
	public static class PhotonNetwork
	{
		enum State { Disconnected, ConnectingToMaster, ConnectedToMaster, Joining, Joined, Leaving, Disconnecting }

		static State state;
		static Room room;
		static Player other; // the other player in this player's room
		static AsyncOperation levelLoad;
		static float unreachableTime;
		static int lastViewSubId;
		static readonly List<object> targets = new List<object>();
		static readonly Queue<(int frame, Action action)> incoming = new Queue<(int, Action)>();
		internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
		static PhotonHandler handler;

		static PhotonNetwork() { PlayerLoop.ResetHooks += Reset; }

		static void Reset()
		{
			state = State.Disconnected; room = null; other = null; levelLoad = null; unreachableTime = 0f; lastViewSubId = 0;
			targets.Clear(); incoming.Clear(); views.Clear(); handler = null;
			LocalPlayer.ActorNumber = -1; LocalPlayer.NickName = "";
			AutomaticallySyncScene = false; GameVersion = null; UseRpcMonoBehaviourCache = false; KeepAliveInBackground = 60f;
			SendRate = 30; SerializationRate = 10; IsMessageQueueRunning = true;
		}

		public static bool AutomaticallySyncScene { get; set; }
		public static string GameVersion { get; set; }
		public static bool UseRpcMonoBehaviourCache { get; set; }
		public static float KeepAliveInBackground { get; set; } = 60f;
		public static int SendRate { get; set; } = 30;
		public static int SerializationRate { get; set; } = 10;
		/// <summary>While false, nothing that came "from the network" (callbacks, RPCs via server, events) is delivered.</summary>
		public static bool IsMessageQueueRunning { get; set; } = true;

		public static bool IsConnected => state != State.Disconnected;
		public static bool InLobby => false; // JoinLobby is never called, so the client never is in a lobby
		public static bool InRoom => state == State.Joined;
		public static bool IsMasterClient => room != null; // the one player in a room created it
		public static Room CurrentRoom => room;
		public static Player LocalPlayer { get; } = new Player();
		public static Player MasterClient => room != null ? LocalPlayer : null;
		public static Player[] PlayerList => room == null ? new Player[0] : other == null ? new[] { LocalPlayer } : new[] { LocalPlayer, other };
		public static float LevelLoadingProgress => levelLoad == null ? 0f : levelLoad.isDone ? 1f : levelLoad.progress;

		/// <summary>The round trip of a message here: it comes back on the next frame.</summary>
		public static int GetPing() { return Mathf.RoundToInt(Time.unscaledDeltaTime * 1000f); }

		public static bool ConnectUsingSettings()
		{
			if (state != State.Disconnected) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state); return false; }
			state = State.ConnectingToMaster;
			Later(() =>
			{
				if (state != State.ConnectingToMaster) return;
				if (Application.internetReachability == NetworkReachability.NotReachable) { Disconnected(DisconnectCause.ExceptionOnConnect); return; }
				state = State.ConnectedToMaster;
				Each<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
			});
			return true;
		}

		public static void Disconnect()
		{
			if (state == State.Disconnected || state == State.Disconnecting) return;
			state = State.Disconnecting;
			Later(() => { if (state == State.Disconnecting) Disconnected(DisconnectCause.DisconnectByClientLogic); });
		}

		static void Disconnected(DisconnectCause cause)
		{
			state = State.Disconnecting;
			bool wasInRoom = room != null;
			room = null; other = null;
			LocalPlayer.ActorNumber = -1;
			if (wasInRoom) Each<MonoBehaviourPunCallbacks>(c => c.OnLeftRoom());
			state = State.Disconnected;
			Each<MonoBehaviourPunCallbacks>(c => c.OnDisconnected(cause));
		}

		public static bool JoinRandomRoom()
		{
			if (state != State.ConnectedToMaster) { Debug.LogWarning("JoinRandomRoom failed. Client is not on the Master Server or not ready. State: " + state); return false; }
			state = State.Joining;
			Later(() =>
			{
				if (state != State.Joining) return;
				state = State.ConnectedToMaster;
				Each<MonoBehaviourPunCallbacks>(c => c.OnJoinRandomFailed(32760, "No match found")); // nobody else plays: no room to join
			});
			return true;
		}

		public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
		{
			if (state != State.ConnectedToMaster) { Debug.LogWarning("CreateRoom failed. Client is not on the Master Server or not ready. State: " + state); return false; }
			state = State.Joining;
			Later(() =>
			{
				if (state != State.Joining) return;
				room = new Room();
				LocalPlayer.ActorNumber = 1;
				state = State.Joined;
				Each<MonoBehaviourPunCallbacks>(c => c.OnJoinedRoom());
			});
			return true;
		}

		public static bool LeaveRoom()
		{
			if (state != State.Joined) { Debug.LogWarning("LeaveRoom() called while not in a room. State: " + state); return false; }
			state = State.Leaving;
			Later(() =>
			{
				if (state != State.Leaving) return;
				room = null; other = null;
				LocalPlayer.ActorNumber = -1;
				state = State.ConnectingToMaster;
				Each<MonoBehaviourPunCallbacks>(c => c.OnLeftRoom());
				Later(() => // back to the master server
				{
					if (state != State.ConnectingToMaster) return;
					state = State.ConnectedToMaster;
					Each<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
				});
			});
			return true;
		}

		/// <summary>The host's `peer join`: another player enters this player's open room as actor 2; the callbacks hear of it on a later frame.</summary>
		internal static bool OtherJoins(string nickName)
		{
			if (room == null || other != null || !room.IsOpen) return false;
			var r = room;
			var p = other = new Player { ActorNumber = 2, NickName = nickName };
			Later(() => { if (room == r && other == p) Each<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(p)); });
			return true;
		}

		/// <summary>The host's `peer leave`: the other player leaves the room.</summary>
		internal static bool OtherLeaves()
		{
			if (other == null) return false;
			var r = room;
			var p = other;
			other = null;
			Later(() =>
			{
				if (room != r) return;
				foreach (var view in views.Values.Where(v => v != null && v.OwnerActorNr == p.ActorNumber).ToArray()) Destroy(view.gameObject); // the room cleans up its objects
				Each<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(p));
			});
			return true;
		}

		/// <summary>The host's `peer spawn`: the other player's PhotonNetwork.Instantiate reaches this machine, a copy that it owns.</summary>
		internal static bool OtherInstantiates(string prefabName, Vector3 position)
		{
			if (other == null || Resources.Load<GameObject>(prefabName) == null) return false;
			var p = other;
			Later(() => { if (other == p) Spawn(prefabName, position, Quaternion.identity, p.ActorNumber); });
			return true;
		}

		/// <summary>The host's `peer event`: the other player's RaiseEvent reaches this player's event callbacks.</summary>
		internal static bool OtherRaisesEvent(byte eventCode, object eventContent)
		{
			if (other == null) return false;
			var p = other;
			Later(() => { if (other == p) Each<IOnEventCallback>(t => t.OnEvent(new EventData { Code = eventCode, CustomData = eventContent })); });
			return true;
		}

		internal static Player Other => other;

		public static void LoadLevel(string levelName) { levelLoad = SceneManager.LoadSceneAsync(levelName); }

		public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
		{
			if (!InRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
			return Spawn(prefabName, position, rotation, LocalPlayer.ActorNumber);
		}

		public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation)
		{
			if (!InRoom || !IsMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room and the Master Client."); return null; }
			return Spawn(prefabName, position, rotation, 0);
		}

		static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
		{
			var prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
			// As PUN does, the copy wakes only after its views have their IDs and owner.
			bool wasActive = prefab.activeSelf;
			prefab.SetActive(false);
			var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
			prefab.SetActive(wasActive);
			foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
			{
				view.ownerActorNr = owner;
				view.ViewID = AllocateViewID(owner);
			}
			go.SetActive(wasActive);
			return go;
		}

		/// <summary>IDs of an owner lie in owner * 1000 + 1..999, as in PUN; a free one is taken.</summary>
		static int AllocateViewID(int owner)
		{
			for (int i = 0; i < 999; i++)
			{
				lastViewSubId = lastViewSubId % 999 + 1;
				int id = owner * 1000 + lastViewSubId;
				if (!views.TryGetValue(id, out var v) || v == null) return id;
			}
			throw new InvalidOperationException("AllocateViewID() failed. The client has no more viewIDs available.");
		}

		public static void Destroy(GameObject targetGo)
		{
			if (targetGo == null) return;
			foreach (var view in targetGo.GetComponentsInChildren<PhotonView>(true)) view.ViewID = 0;
			UnityEngine.Object.Destroy(targetGo);
		}

		public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
		{
			if (!InRoom) { Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room."); return false; }
			// ReceiverGroup.All includes this player: the event comes back from the server.
			Later(() => { if (room != null) Each<IOnEventCallback>(t => t.OnEvent(new EventData { Code = eventCode, CustomData = eventContent })); });
			return true;
		}

		public static void AddCallbackTarget(object target) { if (!targets.Contains(target)) targets.Add(target); }
		public static void RemoveCallbackTarget(object target) { targets.Remove(target); }

		static void Each<T>(Action<T> call) where T : class
		{
			foreach (var target in targets.ToArray())
				if (target is T t && !(target is UnityEngine.Object o && o == null) && targets.Contains(target)) call(t);
		}

		/// <summary>Runs an action on a later frame, as an answer from the network.</summary>
		internal static void Later(Action action)
		{
			if (handler == null)
			{
				var go = new GameObject("PhotonMono") { hideFlags = HideFlags.HideInHierarchy };
				UnityEngine.Object.DontDestroyOnLoad(go);
				handler = go.AddComponent<PhotonHandler>();
			}
			incoming.Enqueue((Time.frameCount, action));
		}

		internal static void Dispatch()
		{
			// Unreachable while connected: the connection times out after PUN's 10 seconds.
			if (state != State.Disconnected && state != State.Disconnecting && Application.internetReachability == NetworkReachability.NotReachable)
			{
				unreachableTime += Time.unscaledDeltaTime;
				if (unreachableTime >= 10f) { unreachableTime = 0f; Disconnected(DisconnectCause.ClientTimeout); }
			}
			else unreachableTime = 0f;
			while (IsMessageQueueRunning && incoming.Count > 0 && incoming.Peek().frame < Time.frameCount) incoming.Dequeue().action();
		}
	}

	/// <summary>The hidden object whose Update delivers what comes from the network.</summary>
	internal class PhotonHandler : MonoBehaviour
	{
		void Update() { PhotonNetwork.Dispatch(); }
	}
}
