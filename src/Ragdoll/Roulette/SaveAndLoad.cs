/*
 * Saves and loads a group's RouletteReward through LoadManager's binary save, at exactly
 * PathsAndNames.RewardFolder() + the asset's name, with no extension: Group tests that path.
 */
using UnityEngine;

namespace Ragdoll.Roulette
{
	internal static class SaveAndLoad
	{
		internal static RouletteReward SaveRewardAsset(RouletteReward data)
		{
			LoadManager.SaveBinary(data, data.name, PathsAndNames.RewardFolder());
			return data;
		}

		internal static RouletteReward LoadRewardAsset(RouletteReward data)
		{
			return LoadManager.LoadBinary(data, data.name, PathsAndNames.RewardFolder());
		}
	}
}
