/*
 * The roulette's enums. The roulette table stores the numbers, so the orders stay as they are.
 * A group's name is printed in the prize text and names the group's save file.
 */
namespace Ragdoll.Roulette
{
	enum GroupType
	{
		金币,
		灵魂,
		皮肤,
		能量,
		奖金,
		epickSkinsAndLevelPacks
	}

	enum ItemType
	{
		regular,
		rare
	}

	enum RewardType
	{
		coins,
		souls,
		levelPacks
	}
}
