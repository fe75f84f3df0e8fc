// The game put together for the host: scenes and prefabs registered with the engine stand-in.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Game
	{
		/// <summary>Registers the scenes and prefabs, then loads build index 0.</summary>
		public static void Boot()
		{
			PlayerLoop.Reset();
			SceneManager.ClearScenes();
			Resources.Clear();
			Scenes.Register();
			Prefabs.Register();
			SceneManager.LoadNow(0);
			PlayerLoop.RunFrame();
		}

		public static Collider2D FindCollider(string name)
		{
			return Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.name == name)
				?? GameObject.Find(name)?.GetComponentInChildren<Collider2D>();
		}

		/// <summary>The host's move (left) and aim (right): the touch joysticks of the scene point that way.</summary>
		public static void SetJoystick(bool left, Vector2 direction)
		{
			if (left)
				foreach (var j in Object.FindObjectsOfType<LeftJoystick>()) j.SetInputDirection(direction);
			else
				foreach (var j in Object.FindObjectsOfType<RightJoystick>()) j.SetInputDirection(direction);
		}
	}
}
