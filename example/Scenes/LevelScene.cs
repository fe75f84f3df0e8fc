// The fight levels (LevelSettings.botLevels, pvpLevels): spawn points, HUD, input, pool, pickups, traps, results UI.
using UnityEngine;

namespace Example
{
	public static partial class LevelScene
	{
		public static void Build(string name)
		{
			Scenes.Camera();
		}
	}
}
