// Stand-in for UnityEngine.GameObject (Unity is not available here): components, hierarchy activation,
// tags, layers and messages found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool isAsset;
		internal int sceneHandle;
		/// <summary>
		/// Any int is stored here, where Unity accepts only layers 0 to 31 and logs an error for
		/// the rest; likewise the tag setter takes any string, where Unity throws for a tag that is
		/// not defined.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Resources.buildingAssets > 0;
			sceneHandle = SceneManager.ActiveHandle;
			all.Add(this);
			m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			this.components.Add(m_Transform);
			foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return !isAsset && !destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) PropagateActivation(activeInHierarchy);
		}

		internal void PropagateActivation(bool nowActive)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && mb)
				{
					if (nowActive) mb.Activate();
					else mb.Deactivate();
				}
			foreach (var child in m_Transform.children.ToArray())
				if (child && child.gameObject.m_ActiveSelf) child.gameObject.PropagateActivation(nowActive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			if (type == typeof(RectTransform))
			{
				if (m_Transform is RectTransform rt) return rt;
				var r = new RectTransform { m_GameObject = this };
				r.CopyFrom(m_Transform);
				m_Transform.destroyed = true;
				components[components.IndexOf(m_Transform)] = r;
				m_Transform = r;
				return r;
			}
			if (type == typeof(Transform)) return m_Transform;
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.m_GameObject = this;
			components.Add(comp);
			if (comp is MonoBehaviour mb) PlayerLoop.Register(mb);
			return comp;
		}

		internal void AttachClone(Component comp)
		{
			comp.m_GameObject = this;
			if (comp is Transform t) { m_Transform = t; components.Insert(0, t); return; }
			components.Add(comp);
			if (comp is MonoBehaviour mb) PlayerLoop.Register(mb, false);
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t && c) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in components) if (c && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { return components.Where(c => c).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return Ancestors(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }

		bool Visible(bool includeInactive) { return includeInactive || activeInHierarchy || isAsset && m_ActiveSelf; }
		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!this || !Visible(includeInactive)) yield break;
			yield return this;
			foreach (var child in m_Transform.children.ToArray())
				if (child) foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> Ancestors(bool includeInactive)
		{
			for (var t = m_Transform; t; t = t.m_Parent)
				if (t.gameObject.Visible(includeInactive)) yield return t.gameObject;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && mb) received |= Messages.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored and every object is sent DontRequireReceiver, so no
			// error is logged when nothing receives the message, unlike Unity with
			// RequireReceiver.
			foreach (var g in Descendants(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				foreach (var root in Roots())
					if (root.name == parts[0] && root.activeInHierarchy)
					{
						var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
						if (t && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return all.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that is not defined just finds nothing here and gives null, where Unity throws an
		/// exception for it.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return all.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag); }
		internal static IEnumerable<GameObject> Roots() { return all.Where(g => g && !g.isAsset && g.m_Transform.m_Parent == null).ToArray(); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy)
				foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && mb) mb.Deactivate();
			foreach (var child in m_Transform.children.ToArray()) if (child) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && mb) mb.CallDestroy();
			foreach (var c in components) c.destroyed = true;
			if (m_Transform.m_Parent) m_Transform.m_Parent.children.Remove(m_Transform);
			destroyed = true;
			all.Remove(this);
		}
	}
}
