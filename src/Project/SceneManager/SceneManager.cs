/*
 * Chooses the next level name from the configured bot level lists and skips names already recorded
 * as played, with separate histories for easy and normal levels. GetLevel rebuilds both candidate
 * lists on every call. When every level of one kind has been played, that history is cleared and
 * saved and the full list is offered again. AddScene must be called after a level is played, or
 * repeats are not avoided.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Project.SceneManager
{
	class SceneManager
	{
		List<string> easeLevels = new List<string>();
		List<string> normalLevels = new List<string>();

		/// <summary>
		/// Appends even if the name is already present and saves straight away.
		/// </summary>
		internal void AddScene(string sceneName, bool isEase)
		{
			if (isEase)
			{
				PlayerGlobalSettings.Instance.EasyLevelsPlays.Add(sceneName);
			}
			else
			{
				PlayerGlobalSettings.Instance.LevelsPlays.Add(sceneName);
			}
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
		}

		private void ClearList(bool isEase)
		{
			if (isEase)
			{
				PlayerGlobalSettings.Instance.EasyLevelsPlays.Clear();
				PlayerGlobalSettings.Instance.EasyLevelsPlays = new List<string>();
			}
			else
			{
				PlayerGlobalSettings.Instance.LevelsPlays.Clear();
				PlayerGlobalSettings.Instance.LevelsPlays = new List<string>();
			}
			PlayerGlobalSettings.Instance.SaveToDefaultPath();
		}

		/// <summary>
		/// For example, easy names {A,B,C} with history {A} give the candidates {B,C}. History
		/// {A,B,C} leaves none, so the history is wiped and all three return.
		/// </summary>
		private void OnStart()
		{
			easeLevels = new List<string>();
			normalLevels = new List<string>();

			foreach (string item in GlobalController.instance.gameSettings.botLevels.easeLevelNames)
			{
				if (!PlayerGlobalSettings.Instance.EasyLevelsPlays.Contains(item))
				{
					easeLevels.Add(item);
				}
			}

			foreach (string item in GlobalController.instance.gameSettings.botLevels.levelNames)
			{
				if (!PlayerGlobalSettings.Instance.LevelsPlays.Contains(item))
				{
					normalLevels.Add(item);
				}
			}
			if (easeLevels.Count == 0)
			{
				ClearList(true);
				easeLevels.AddRange(GlobalController.instance.gameSettings.botLevels.easeLevelNames);
			}
			if (normalLevels.Count == 0)
			{
				ClearList(false);
				normalLevels.AddRange(GlobalController.instance.gameSettings.botLevels.levelNames);
			}
		}

		internal string GetLevel()
		{
			OnStart();

			// Until the saved AIEasy data shows at least 12 bot games, this returns the first
			// unplayed easy level in configured order, not a random one.
			if (!Utility.Extensions.FirstFiveLevelsEnd())
			{
				return easeLevels[0];
			}

			int index;
			// The int overload excludes its maximum, so the index runs from 0 to Count-1. An empty
			// levelNames list leaves Count at 0 and the indexing throws.
			index = UnityEngine.Random.Range(0, normalLevels.Count);
			return normalLevels[index];
		}
	}
}
