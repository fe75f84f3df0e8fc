// Stand-in for UnityEngine.SceneManagement (Unity is not available here): the host registers each scene by
// name and build index with the code that builds it; loading destroys what is not DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }
		public string name { get { return SceneManager.NameOf(handle); } }
		public int buildIndex { get { return SceneManager.IndexOf(handle); } }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal const int DontDestroyHandle = -1;
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<int, int> handleToIndex = new Dictionary<int, int>();
		static int nextHandle = 1;
		internal static int ActiveHandle;
		static (int index, AsyncOperation op)? pending;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Host: registers a scene; its build index is the order of registration.</summary>
		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
		/// <summary>Host: forgets every scene (a new start, for the tests).</summary>
		public static void ClearScenes() { scenes.Clear(); pending = null; ActiveHandle = 0; sceneLoaded = null; }

		internal static string NameOf(int handle) { if (handle == DontDestroyHandle) return "DontDestroyOnLoad"; return handleToIndex.TryGetValue(handle, out var i) ? scenes[i].name : null; }
		internal static int IndexOf(int handle) { return handleToIndex.TryGetValue(handle, out var i) ? i : -1; }

		public static Scene GetActiveScene() { return new Scene(ActiveHandle); }
		public static Scene GetSceneByName(string name)
		{
			return name == NameOf(ActiveHandle) ? new Scene(ActiveHandle) : new Scene(0);
		}

		static int Find(string name)
		{
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) i = scenes.FindIndex(s => s.name.EndsWith("/" + name));
			if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		public static void LoadScene(string sceneName) { LoadScene(Find(sceneName), LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { pending = (sceneBuildIndex, new AsyncOperation()); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(Find(sceneName)); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var op = new AsyncOperation();
			pending = (sceneBuildIndex, op);
			return op;
		}

		/// <summary>Loads a scene now (the host's first scene, and a pending load at the start of the next frame).</summary>
		public static void LoadNow(int index)
		{
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
			foreach (var go in GameObject.Roots())
				if (go.sceneHandle != DontDestroyHandle) go.DestroyNow();
			int handle = nextHandle++;
			handleToIndex[handle] = index;
			ActiveHandle = handle;
			PlayerLoop.Deferred(scenes[index].build);
			sceneLoaded?.Invoke(new Scene(handle), LoadSceneMode.Single);
		}

		internal static void ApplyPending()
		{
			if (pending == null) return;
			var (index, op) = pending.Value;
			pending = null;
			LoadNow(index);
			op.Complete();
		}
	}
}
