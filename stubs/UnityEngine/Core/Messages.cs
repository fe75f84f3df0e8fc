// Stand-in for Unity's message dispatch (Unity is not available here): methods such as Awake, Update or
// OnCollisionEnter2D are found by name on the script's class and its bases, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		internal sealed class Table
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
		}

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Table> tables = new Dictionary<Type, Table>();
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static Table For(Type type)
		{
			if (!tables.TryGetValue(type, out var t))
				tables[type] = t = new Table
				{
					Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), Start = Find(type, "Start"),
					Update = Find(type, "Update"), FixedUpdate = Find(type, "FixedUpdate"), LateUpdate = Find(type, "LateUpdate"),
					OnDisable = Find(type, "OnDisable"), OnDestroy = Find(type, "OnDestroy"),
				};
			return t;
		}

		internal static MethodInfo[] FindAll(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				var ms = t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
				if (ms.Length > 0) { list.AddRange(ms); break; }
			}
			return cache[(type, name)] = list.ToArray();
		}

		internal static MethodInfo Find(Type type, string name)
		{
			var all = FindAll(type, name);
			return all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault();
		}

		internal static void Call(MonoBehaviour target, MethodInfo method)
		{
			if (method == null) return;
			Invoke(target, method, method.GetParameters().Length == 0 ? null : new object[1]);
		}

		internal static bool Send(MonoBehaviour target, string name, object value)
		{
			var all = FindAll(target.GetType(), name);
			if (all.Length == 0) return false;
			MethodInfo m = null;
			if (value != null) m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (m == null) m = all.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			if (m == null) return false;
			var args = m.GetParameters().Length == 0 ? null : new[] { value ?? Default(m.GetParameters()[0].ParameterType) };
			Invoke(target, m, args);
			return true;
		}

		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try
			{
				var result = method.Invoke(target, args);
				// Any message that returns IEnumerator is started as a coroutine here, Awake and
				// Update included, while Unity runs only Start and some event messages this way
				// and reports an error for an Update coroutine.
				if (result is IEnumerator e && target) PlayerLoop.StartCoroutine(target, e, method.Name);
				return result;
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
		}
	}
}
