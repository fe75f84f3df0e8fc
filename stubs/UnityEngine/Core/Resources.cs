// Stand-in for UnityEngine.Resources (Unity is not available here): ScriptableObjects from
// Assets/Resources/NAME.json, prefabs registered by the host, and blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static int buildingAssets;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>Host: builds a prefab (an asset: its scripts get no messages until it is instantiated) and registers it under path.</summary>
		public static GameObject AddPrefab(string path, Action<GameObject> build)
		{
			buildingAssets++;
			try
			{
				var go = new GameObject(Path.GetFileName(path));
				build(go);
				prefabs[path] = go;
				return go;
			}
			finally { buildingAssets--; }
		}
		/// <summary>Host: forgets every prefab and loaded asset (a new start, for the tests).</summary>
		public static void Clear() { loaded.Clear(); prefabs.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (prefabs.TryGetValue(path, out var prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (type == typeof(GameObject) || type == typeof(Object) && !File.Exists(JsonPath(path))) return null;
			string key = type.FullName + ":" + path;
			if (loaded.TryGetValue(key, out var found) && found) return found;
			Object result = null;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (!File.Exists(JsonPath(path))) return null;
				string json = File.ReadAllText(JsonPath(path));
				result = ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwrite(json, so));
			}
			else result = Placeholder(type);
			if (result == null) return null;
			result.name = Path.GetFileName(path);
			loaded[key] = result;
			return result;
		}

		static string JsonPath(string path) { return Path.Combine(Application.dataPath, "Resources", path + ".json"); }

		/// <summary>A blank placeholder for art and sound that is not in this project.</summary>
		static Object Placeholder(Type type)
		{
			if (type == typeof(Object) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			try { return (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return null; }
		}
	}
}
