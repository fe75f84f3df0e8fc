// The game's scenes, built in code from the game's own classes (the engine's scene files are not written),
// registered by build index and name.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Scenes
	{
		public static readonly string[] Levels = { "Level 1", "Level 2", "Level 3", "Arena 1" };

		public static void Register()
		{
			SceneManager.AddScene("Boot", BootScene.Build);
			SceneManager.AddScene("Menu", MenuScene.Build);
			SceneManager.AddScene("Load", LoadScene.Build);
			SceneManager.AddScene("Tutorial 1", LevelScene.Tutorial1);
			SceneManager.AddScene("Tutorial 2", LevelScene.Tutorial2);
			SceneManager.AddScene("Tutorial_3.1", LevelScene.Tutorial31);
			SceneManager.AddScene("Tutorial_3.2", LevelScene.Tutorial32);
			SceneManager.AddScene("MultiReset", Online.MultiReset);
			foreach (var level in Levels) SceneManager.AddScene(level, () => LevelScene.Build(level));
		}

		public static Camera Camera()
		{
			var cam = Build.Go("Main Camera").AddComponent<Camera>();
			cam.tag = "MainCamera";
			return cam;
		}
	}
}
