/*
 * Builds the folder path where the daily gift record is saved.
 */
using UnityEngine;

namespace DailyReward
{
	internal static class Paths
	{
		internal static string DailyGift()
		{
			return Application.persistentDataPath + "/Save/DailyGift/";
		}
	}
}
