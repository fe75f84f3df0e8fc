// Stand-in for Photon PUN 2's IPunObservable, PhotonStream, PhotonMessageInfo, ServerSettings and
// PhotonRigidbody2DView (Photon is not available here). PUN serializes views only for other players in the
// room, so with one player nothing is ever written or read.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
	public interface IPunObservable
	{
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
	}

	public class PhotonStream
	{
		readonly Queue<object> data = new Queue<object>();

		public PhotonStream(bool write) { IsWriting = write; }

		public bool IsWriting { get; }
		public void SendNext(object obj) { data.Enqueue(obj); }
		public object ReceiveNext() { return data.Dequeue(); }
	}

	public struct PhotonMessageInfo { }

	public class ServerSettings : ScriptableObject
	{
		public AppSettings AppSettings = new AppSettings();
	}

	public class PhotonRigidbody2DView : MonoBehaviour { }
}
