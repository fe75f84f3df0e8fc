using UnityEngine.SceneManagement;
using UnityEngine;
using ArtificialIntelligence.Data;
using System.IO;

namespace Utility
{
	internal static class Extensions
	{
		internal static bool IsEditor()
		{
#if UNITY_EDITOR
			return true;
#else
			return false;
#endif
		}

		internal static bool FirstFiveLevelsEnd()
		{
			AIEasy gameSettingsEasy;
			string aiEasyDataName = "AIEasy";
			string directoryPath = Application.persistentDataPath + "/";
			if (Directory.Exists(directoryPath))
			{
				if (File.Exists(directoryPath + aiEasyDataName))
				{
					gameSettingsEasy = ScriptableObject.CreateInstance<AIEasy>();
					gameSettingsEasy = LoadManager.LoadBinary(gameSettingsEasy, aiEasyDataName, directoryPath);

					if (gameSettingsEasy != null)
					{
						if (gameSettingsEasy.gameWithBotPlayed >= 12)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
	}
}
