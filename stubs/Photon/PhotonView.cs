// Stand-in for Photon PUN 2's PhotonView, RpcTarget, ViewSynchronization and [PunRPC] (Photon is not
// available here). With one player an RPC reaches only this machine: the [PunRPC] method of that name runs
// on the MonoBehaviours of the view's GameObject, at once, or on a later frame when sent via the server.
// The other player's RPCs, which the host's `peer rpc` sends, arrive on a later frame (FromOther).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
	public enum RpcTarget { All, AllBuffered, AllViaServer }

	public enum ViewSynchronization { Off, UnreliableOnChange }

	[AttributeUsage(AttributeTargets.Method)]
	public class PunRPC : Attribute { }

	public class PhotonView : Behaviour
	{
		int viewID;
		internal int ownerActorNr; // 0: a scene object, owned by the room

		public ViewSynchronization Synchronization = ViewSynchronization.UnreliableOnChange;
		public List<Component> ObservedComponents = new List<Component>();

		/// <summary>Setting it registers the view for Find, as PUN does.</summary>
		public int ViewID
		{
			get { return viewID; }
			set
			{
				if (PhotonNetwork.views.TryGetValue(viewID, out var old) && ReferenceEquals(old, this)) PhotonNetwork.views.Remove(viewID);
				viewID = value;
				if (value != 0) PhotonNetwork.views[value] = this;
			}
		}

		public int OwnerActorNr => ownerActorNr;
		public Player Owner => PhotonNetwork.PlayerList.FirstOrDefault(p => p.ActorNumber == ownerActorNr);
		/// <summary>This machine's objects and the scene's (the one player is their master client).</summary>
		public bool IsMine => ownerActorNr == 0 || ownerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;

		/// <summary>The view on the object itself, else on its nearest parent, as PUN finds it.</summary>
		public static PhotonView Get(Component component) { return Get(component.gameObject); }
		public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>() ?? gameObj.GetComponentInParent<PhotonView>(); }

		public static PhotonView Find(int viewID)
		{
			if (!PhotonNetwork.views.TryGetValue(viewID, out var view)) return null;
			if (view == null) { PhotonNetwork.views.Remove(viewID); return null; }
			return view;
		}

		public void RPC(string methodName, RpcTarget target, params object[] parameters)
		{
			if (!PhotonNetwork.InRoom) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
			if (target == RpcTarget.AllViaServer) PhotonNetwork.Later(() => { if (this != null) Execute(methodName, parameters); });
			else Execute(methodName, parameters);
		}

		/// <summary>An RPC from the other player's copy of this view, to all: the texts take the types of the [PunRPC] method's parameters.</summary>
		internal bool FromOther(string methodName, string[] args)
		{
			var method = GetComponents<MonoBehaviour>().Select(mb => FindRpc(mb.GetType(), methodName, new object[args.Length])).FirstOrDefault(m => m != null);
			if (method == null || PhotonNetwork.Other == null) return false;
			var ps = method.GetParameters();
			var values = args.Select((a, i) => Convert.ChangeType(a, ps[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
			PhotonNetwork.Later(() => { if (this != null && PhotonNetwork.Other != null) Execute(methodName, values); });
			return true;
		}

		void Execute(string methodName, object[] parameters)
		{
			parameters = parameters ?? new object[0];
			bool found = false;
			foreach (var mb in GetComponents<MonoBehaviour>())
			{
				var method = FindRpc(mb.GetType(), methodName, parameters);
				if (method == null) continue;
				found = true;
				var ps = method.GetParameters();
				var args = parameters.Select((a, i) => a ?? (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null)).ToArray();
				try { method.Invoke(mb, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + methodName + "\" that takes " + parameters.Length + " matching argument(s).");
		}

		/// <summary>The most derived [PunRPC] method of that name whose parameters take the arguments.</summary>
		static MethodInfo FindRpc(Type type, string name, object[] args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(flags))
				{
					if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
					var ps = m.GetParameters();
					if (ps.Length != args.Length) continue;
					bool fits = true;
					for (int i = 0; i < ps.Length && fits; i++) fits = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]);
					if (fits) return m;
				}
			return null;
		}
	}
}
