// The game's scenes, built in code from the game's own classes (the engine's scene files are not written).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Scenes
	{
		public static void Register()
		{
			SceneManager.AddScene("Boot", () => { new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }; });
		}
	}
}
