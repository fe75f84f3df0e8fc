// The settings assets of the game, loaded from Assets/Resources with the references between them set,
// as the editor's asset files held them.
using Ragdoll.Upgrades;
using UnityEngine;

namespace Example
{
	public static class GameAssets
	{
		public static LevelSettings Settings()
		{
			var s = Build.Asset<LevelSettings>("LevelSettings");
			s.botLevels = Build.Asset<BotLevels>("BotLevels");
			s.pvpLevels = Build.Asset<LevelPack>("PvpLevels");
			s.upgradeSettings = Build.Asset<UpgradeSettings>("UpgradeSettings");
			Prefabs.Settings(s);
			return s;
		}
	}
}
