// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not available here):
// Unity's messages found by name, enabled, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		internal override string GetName() { return m_GameObject == null ? "" : m_GameObject.name; }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole game object, where Unity refuses to
			// destroy a Transform and logs an error instead.
			if (this is Transform) { gameObject.DestroyNow(); return; }
			if (this is MonoBehaviour mb) { mb.Deactivate(); mb.CallDestroy(); }
			destroyed = true;
			gameObject?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChanged(); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
		internal virtual void OnEnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;
		internal readonly Messages.Table messages;

		protected MonoBehaviour() { messages = Messages.For(GetType()); }


		internal void Activate()
		{
			if (PlayerLoop.deferDepth > 0) { PlayerLoop.pendingActivation.Add(this); return; }
			if (!this || !gameObject.activeInHierarchy) return;
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, messages.Awake);
			}
			if (this && m_Enabled && !enableCalled && gameObject.activeInHierarchy)
			{
				enableCalled = true;
				Messages.Call(this, messages.OnEnable);
			}
		}

		internal void Deactivate()
		{
			PlayerLoop.StopCoroutines(this, null);
			if (enableCalled)
			{
				enableCalled = false;
				Messages.Call(this, messages.OnDisable);
			}
		}

		internal void CallDestroy()
		{
			if (awoken && !destroyed) Messages.Call(this, messages.OnDestroy);
			PlayerLoop.CancelInvokes(this, null);
			destroyed = true;
		}

		internal override void OnEnabledChanged()
		{
			if (m_Enabled)
			{
				if (gameObject.activeInHierarchy) Activate();
			}
			else if (enableCalled)
			{
				enableCalled = false;
				Messages.Call(this, messages.OnDisable);
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return PlayerLoop.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) PlayerLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvokes(this, methodName); }
	}
}
