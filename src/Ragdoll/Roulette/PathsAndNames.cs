/*
 * Gives the folder under the app's persistent data path where the roulette groups' counters are
 * saved.
 */
using UnityEngine;

namespace Ragdoll.Roulette
{
	internal static class PathsAndNames
	{
		internal static string RewardFolder()
		{
			// The trailing slash is needed because SaveAndLoad passes the asset's name on its own,
			// with no separator.
			return Application.persistentDataPath + "/Save/RouletteRewards/";
		}
	}
}
