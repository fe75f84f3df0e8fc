/*
 * A roulette group's saved odds counters: spins made and prizes won since the last reset.
 */
using UnityEngine;

namespace Ragdoll.Roulette
{
	class RouletteReward : ScriptableObject
	{
		[SerializeField] internal int tries;
		[SerializeField] internal int goods;
	}
}
