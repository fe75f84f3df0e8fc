/*
 * One prize of the roulette: its group, kind and amount, and its weight within the group.
 * RouletteTable adds its bonuses to Chance() and keeps the ranges of the last draw in
 * rangeFrom/rangeTo and the share in percent.
 */
using System;
using UnityEngine;

namespace Ragdoll.Roulette
{
	[Serializable]
	class Item
	{
		[SerializeField] internal int count;
		[SerializeField] internal GroupType groupType;
		[SerializeField] internal ItemType itemType;
		[SerializeField] internal RewardType type;
		[SerializeField] internal Sprite sprite;
		[SerializeField] private float chance;

		internal float rangeFrom;
		internal float rangeTo;
		internal float percent;

		internal Item(Item item)
		{
			count = item.count;
			groupType = item.groupType;
			itemType = item.itemType;
			type = item.type;
			sprite = item.sprite;
			chance = item.chance;
			rangeFrom = item.rangeFrom;
			rangeTo = item.rangeTo;
			percent = item.percent;
		}

		internal float Chance()
		{
			return chance;
		}

		/// <summary>
		/// Clears the ranges and the share of the last draw before a new one.
		/// </summary>
		internal void DataInitialization()
		{
			rangeFrom = 0;
			rangeTo = 0;
			percent = 0;
		}
	}
}
