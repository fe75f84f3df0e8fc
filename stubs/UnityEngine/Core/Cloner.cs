// Stand-in for UnityEngine.Object.Instantiate (Unity is not available here): a deep copy of a GameObject with
// its children and components; references inside the copied tree point at the copies. Engine components copy
// all their state; game scripts copy what Unity serializes (public and [SerializeField] fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly HashSet<string> bookkeeping = new HashSet<string> { "instanceId", "destroyed", "destroyQueued", "m_GameObject", "awoken", "started", "enableCalled", "messages", "m_Parent", "children" };
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			Object result = null;
			if (original is ScriptableObject so)
				return ScriptableObject.CreateInstance(so.GetType(), copy => { var m = new Dictionary<object, object> { [so] = copy }; CopyFields(so, copy, m); copy.name = so.name + "(Clone)"; });
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (source == null)
			{
				var copy = (Object)Create(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object> { [original] = copy });
				copy.name = original.name + "(Clone)";
				return copy;
			}
			PlayerLoop.Deferred(() =>
			{
				var map = new Dictionary<object, object>();
				var root = CopyTree(source, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
					else if (pair.Key is Transform t) CopyTransform(t, (Transform)pair.Value);
				root.name = source.name + "(Clone)";
				root.transform.m_Parent = null;
				if (parent) root.transform.SetParent(parent, worldPositionStays);
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
				foreach (var g in root.Descendants(true).ToArray())
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.Register(mb);
				result = (Object)map[original];
			});
			return result;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			go.isAsset = false;
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.components.Clear();
			map[source] = go;
			foreach (var comp in source.components)
			{
				if (!comp) continue;
				var copy = (Component)Create(comp.GetType());
				map[comp] = copy;
				go.AttachClone(copy);
			}
			foreach (var child in source.transform.children)
			{
				if (!child) continue;
				var c = CopyTree(child.gameObject, map);
				c.sceneHandle = 0;
				c.transform.m_Parent = go.transform;
				go.transform.children.Add(c.transform);
			}
			return go;
		}

		static void CopyTransform(Transform from, Transform to)
		{
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			if (from is RectTransform rf && to is RectTransform rt) { rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax; rt.pivot = rf.pivot; rt.sizeDelta = rf.sizeDelta; }
		}

		static object Create(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags))
				{
					if (f.IsLiteral || t.Assembly == engine && (bookkeeping.Contains(f.Name) && typeof(Object).IsAssignableFrom(t))) continue;
					// Readonly fields are not excluded here, so a public or [SerializeField]
					// readonly field of a game script is copied into the clone, whereas Unity does
					// not serialize readonly fields and its clone keeps the value that the field's
					// initializer gives.
					if (t.Assembly != engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized && t.Assembly != engine) continue;
					if (t.Assembly != engine && !JsonUtility.Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (t.IsPrimitive || t.IsEnum || v is string || v is Type || v is MemberInfo) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (var part in d.GetInvocationList())
					result = Delegate.Combine(result, part.Target is Object target && map.TryGetValue(target, out var nt) ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
				return result;
			}
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsValueType)
			{
				if (t.Assembly == engine || t.Assembly == typeof(object).Assembly) return v;
				var boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, boxed, map);
				return boxed;
			}
			if (t.IsGenericType && (v is IList || v is IDictionary || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
			{
				var copy = Activator.CreateInstance(t);
				map[v] = copy;
				if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)copy)[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				else if (v is IList list) foreach (var e in list) ((IList)copy).Add(CopyValue(e, map));
				else foreach (var e in (IEnumerable)v) t.GetMethod("Add").Invoke(copy, new[] { CopyValue(e, map) });
				return copy;
			}
			if (t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System") || t.Assembly.GetName().Name.StartsWith("Newtonsoft")) return v;
			var obj = Create(t);
			map[v] = obj;
			CopyFields(v, obj, map);
			return obj;
		}
	}
}
