// Stand-in for Photon PUN 2's MonoBehaviourPunCallbacks (Photon is not available here): a MonoBehaviour
// that registers itself for PUN's callbacks while enabled, with the callbacks as virtual methods.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
	public class MonoBehaviourPunCallbacks : MonoBehaviour, IInRoomCallbacks
	{
		PhotonView pvCache;

		public PhotonView photonView
		{
			get
			{
				if (pvCache == null) pvCache = PhotonView.Get(this);
				return pvCache;
			}
		}

		public virtual void OnEnable() { PhotonNetwork.AddCallbackTarget(this); }
		public virtual void OnDisable() { PhotonNetwork.RemoveCallbackTarget(this); }

		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnJoinRandomFailed(short returnCode, string message) { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
		public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
		public virtual void OnDisconnected(DisconnectCause cause) { }
	}
}
