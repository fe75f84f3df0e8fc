// Stand-in for UnityEngine.ScriptableObject (Unity is not available here): CreateInstance runs Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.FirstOrDefault(t => (t.FullName == className || t.Name == className) && typeof(ScriptableObject).IsAssignableFrom(t));
			if (type == null) { Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name."); return null; }
			return CreateInstance(type);
		}
		public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

		internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			all.Add(so);
			fill?.Invoke(so);
			Call(so, "Awake");
			Call(so, "OnEnable");
			return so;
		}

		internal static void Call(ScriptableObject so, string message)
		{
			for (var t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				var m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(so, null); }
				catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
				return;
			}
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Call(this, "OnDisable");
			Call(this, "OnDestroy");
			destroyed = true;
			all.Remove(this);
		}
	}
}
