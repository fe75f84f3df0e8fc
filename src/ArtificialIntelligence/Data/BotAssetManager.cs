/*
 * Persists the AIEasy settings as a binary file in persistentDataPath. InitializeAsset must run
 * first: it writes the inspector asset when no file exists, or else replaces the asset with the
 * loaded copy. SaveGame and SetNormalSettings change fields and then rewrite the file.
 */
using System.IO;
using UnityEngine;

namespace ArtificialIntelligence.Data
{
	[System.Serializable]
	internal class BotAssetManager
	{
		[SerializeField]
		internal AIEasy asset;

		internal void InitializeAsset()
		{
			asset.name = "AIEasy";
			// The existence check and the save use the same name, AIEasy, so later launches load
			// what this run saved.
			if (!File.Exists(Application.persistentDataPath + "/" + asset.name))
			{
				Save();
			}
			else
			{
				Load();
			}
		}

		private void Save()
		{
			string fileName = "AIEasy";
			string directory = Application.persistentDataPath + "/";
			float targetShootingOffset = asset.targetShootingOffset;
			bool checkForBetterGun = asset.checkForBetterGun;
			bool checkForShields = asset.checkForShields;
			bool checkForBoost = asset.checkForBoost;
			bool checkForFirstAidKit = asset.checkForFirstAidKit;
			bool canAttackMelee = asset.canAttackMelee;
			int gameWithBotPlayed = asset.gameWithBotPlayed;
			float aimRateInSeconds = asset.aimRateInSeconds;
			float meleePunchRate = asset.meleePunchRate;
			// Only runtime copies created here carry HideAndDontSave, so the asset assigned in the
			// inspector is never destroyed.
			if (asset.hideFlags == HideFlags.HideAndDontSave)
				Object.Destroy(asset);
			asset = ScriptableObject.CreateInstance<AIEasy>();
			asset.name = fileName;
			asset.targetShootingOffset = targetShootingOffset;
			asset.checkForBetterGun = checkForBetterGun;
			asset.checkForShields = checkForShields;
			asset.checkForBoost = checkForBoost;
			asset.checkForFirstAidKit = checkForFirstAidKit;
			asset.canAttackMelee = canAttackMelee;
			asset.gameWithBotPlayed = gameWithBotPlayed;
			asset.aimRateInSeconds = aimRateInSeconds;
			asset.meleePunchRate = meleePunchRate;
			LoadManager.SaveBinary(asset, fileName, directory);
			asset.hideFlags = HideFlags.HideAndDontSave;
		}

		private void Load()
		{
			string fileName = "AIEasy";
			string filePath = Application.persistentDataPath + "/";
			asset = ScriptableObject.CreateInstance<AIEasy>();
			asset.name = fileName;
			// The returned object replaces the fresh instance and is then marked HideAndDontSave.
			asset = LoadManager.LoadBinary(asset, fileName, filePath);
			asset.hideFlags = HideFlags.HideAndDontSave;
		}

		internal void SaveGame()
		{
			asset.gameWithBotPlayed++;
			Save();
		}

		/// <summary>
		/// Zeroes the offset and both rates and enables every item check and melee, then saves.
		/// </summary>
		internal void SetNormalSettings()
		{
			asset.targetShootingOffset = 0f;
			asset.meleePunchRate = 0f;
			asset.aimRateInSeconds = 0f;
			asset.checkForBetterGun = true;
			asset.checkForShields = true;
			asset.checkForBoost = true;
			asset.checkForFirstAidKit = true;
			asset.canAttackMelee = true;
			Save();
		}
	}
}
