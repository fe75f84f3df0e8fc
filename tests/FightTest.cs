// The base of the fight tests: a returning player's save, the game started, and a level loaded the way the
// Launcher loads a bot match.
using System.Linq;
using Ragdoll.Settings;
using UnityEngine;

namespace Tests
{
	public abstract class FightTest : GameTest
	{
		protected int errors;

		protected void StartLevel(string level = "Level 1", int bots = 1)
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 2");
			StaticSettings.IsThisGameThisBot = true;
			StaticSettings.botCount = bots;
			errors = Debug.errorCount;
			UnityEngine.SceneManagement.SceneManager.LoadScene(level);
			Run("wait 0.1");
		}

		protected static T Find<T>(string name) where T : Component
		{
			return Object.FindObjectsOfType<T>().First(c => c.name == name);
		}
	}
}
