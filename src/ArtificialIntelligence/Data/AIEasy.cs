/*
 * Stores a bot's difficulty settings as an asset. These include aim offset and rates, which item
 * kinds to seek, and whether melee is allowed.
 */
using UnityEngine;

namespace ArtificialIntelligence.Data
{
	[CreateAssetMenu(menuName = "Bot Settings/AI settings on first start", fileName = "AIEasy")]
	internal class AIEasy : ScriptableObject
	{
		[SerializeField]
		[Range(0f, 1f)]
		internal float targetShootingOffset;

		[SerializeField]
		[Range(0f, 15f)]
		internal float aimRateInSeconds;

		[SerializeField]
		[Range(0f, 15f)]
		internal float meleePunchRate;

		[SerializeField]
		internal bool checkForBetterGun;

		[SerializeField]
		internal bool checkForShields;

		[SerializeField]
		internal bool checkForBoost;

		[SerializeField]
		internal bool checkForFirstAidKit;

		[SerializeField]
		internal bool canAttackMelee;

		/// <summary>
		/// Hidden counter of games played, which BotAssetManager increments and persists.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		internal int gameWithBotPlayed;
	}
}
