// The base of the tests: each test starts the game afresh with its own empty save folder and drives it
// with the host's commands.
using System;
using System.IO;
using Example;
using UnityEngine;

namespace Tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		readonly StringWriter output = new StringWriter();
		protected readonly Host Host;

		protected GameTest()
		{
			Directory.CreateDirectory(SaveFolder);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Host = new Host(output);
		}

		/// <summary>Starts the game (build index 0), as `dotnet run --project example` does.</summary>
		protected void Start() { Game.Boot(); }

		/// <summary>A new start of the game on the same save folder.</summary>
		protected void Restart() { Game.Boot(); }

		/// <summary>Runs host commands, one a line, and returns what they printed.</summary>
		protected string Run(params string[] commands)
		{
			output.GetStringBuilder().Clear();
			foreach (var c in commands) Host.Execute(c);
			return output.ToString();
		}

		protected string Screen() { return Run("screen"); }
		protected string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

		/// <summary>A save whose tutorials and menu tutorial are finished, as a returning player has.</summary>
		protected void FinishedTutorialsSave()
		{
			File.WriteAllText(Path.Combine(SaveFolder, "settings.json"), "{\"tutorialsFinished\": 2, \"customMenu\": 5, \"gdpr\": true}");
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
