/*
 * Holds the weighted prize table and prepares the outcome of each spin. AwakeTable runs TableRun
 * on a caller's MonoBehaviour, which loads group assets, draws pickedItem through PickItem, picks
 * locked regular and special characters, finds the first unopened level pack and paints the cards,
 * with the second-to-last card showing the prize. Roulette later calls GetItem, which copies
 * pickedItem, clears the field and may turn energy or an owned skin into coins or souls,
 * repainting that card. DataSet rereads the character lock state from saved data on every check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using Random = UnityEngine.Random;
#pragma warning disable 0649

namespace Ragdoll.Roulette
{
	[Serializable]
	public class RouletteTable
	{
		/// <summary>
		/// Each group carries its own chance and item list, and ValidateTable writes cumulative
		/// ranges at both levels.
		/// </summary>
		[SerializeField] internal List<Group> groups = new List<Group>();
		/// <summary>
		/// Visual cards of the wheel. Index Count - 2 is the prize slot that TableRun and the
		/// exchange methods overwrite.
		/// </summary>
		[SerializeField] private List<Image> allCards = new List<Image>();

		/// <summary>
		/// Builds cumulative ranges for the two-level draw. Items get their base Chance() plus any
		/// boost, so chances 10 and 30 with a boost of 5 on the first give [0,15] and [15,45], and
		/// totalChanceHelperI becomes 45. Groups use only their own Chance(), without boosts.
		/// </summary>
		private void ValidateTable()
		{
			float groupLine = 0;
			foreach (var group in groups)
			{
				float itemLine = 0;

				foreach (var item in group.itemsInGroup)

				{
					float bonusChance = 0f;

					// The else-if chain chooses at most one group boost, and the rare boost is
					// added on top. Without a RouletteModManager the bonus stays 0.
					if (RouletteModManager.instance != null)
					{
						//boost OnePremium
						if (item.groupType == GroupType.奖金 && item.count == 1 &&
						    RouletteModManager.instance.GetOnePAWonTime())
						{
							bonusChance += RouletteModManager.instance.PremiumChance();
						}
						//boost ThreePremium
						else if (item.groupType == GroupType.奖金 && item.count == 3 &&
						         RouletteModManager.instance.GetThreePAWonTime())
						{
							bonusChance += RouletteModManager.instance.PremiumChance();
						}
						//boost Food (bloody)
						else if (item.groupType == GroupType.能量)
						{
							bonusChance += RouletteModManager.instance.EnergyChance();
						}
						//boost Elites
						else if (item.groupType == GroupType.epickSkinsAndLevelPacks)
						{
							bonusChance += RouletteModManager.instance.EliteChance();
						}
						//boost Skins
						else if (item.groupType == GroupType.皮肤)
						{
							bonusChance += RouletteModManager.instance.SkinChance();
						}
						//Rare
						if (item.itemType == ItemType.rare)
						{
							bonusChance +=
								RouletteModManager.instance.AddShowedAdsChanceToRare(item.groupType);
						}
					} 
					
					item.rangeFrom = itemLine;
					itemLine += item.Chance() + bonusChance;
					item.rangeTo = itemLine;
				}

				group.rangeFrom = groupLine;
				groupLine += group.Chance();
				group.rangeTo = groupLine;
				group.totalChanceHelperI = itemLine;
			}

			totalChanceHelperG = groupLine;

			// Percentages use base chances. An item's share leaves out its boost but is divided by
			// the boosted total, so in the example above the item with chance 30 shows 30/45*100,
			// about 66.7.
			foreach (var group in groups)
			{
				group.percent = group.Chance() / totalChanceHelperG * 100;
				foreach (var item in group.itemsInGroup)
				{
					item.percent = item.Chance() / group.totalChanceHelperI * 100;
				}
			}
		}

		private void InitializeAllGroups()
		{
			foreach (var group in groups)
			{
				group.GroupAssetInitialization();
			}
		}
		
		/// <summary>
		/// The yields spread the work over frames. Every card other than the prize slot picks a
		/// group and then an item uniformly, ignoring chances.
		/// </summary>
		private IEnumerator TableRun()
		{
			InitializeAllGroups();
			pickedItem = PickItem();
			
			if (IsHasClosedSkin())
			{
				pickedCharacter = GetLockedHeroType();
			}

			yield return null;

			if (IsHasClosedSpecialSkin())
			{
				pickedSpecialCharacter = GetSpecialLockedHeroType();
			}

			GetRandomLevelPack();

			for (int i = 0; i < allCards.Count; i++)
			{
				// For a skin prize with no locked character of the matching kind, the prize slot
				// shows the sprite of the highest-count coin item instead of the skin.
				if (i == allCards.Count - 2)
				{
					if (pickedItem.groupType == GroupType.皮肤 && !(pickedItem.itemType == ItemType.rare ? IsHasClosedSpecialSkin() : IsHasClosedSkin()))
					{
						Group groupCoin = groups.Find(a => a.groupType == GroupType.金币);
						int maxCoin = groupCoin.itemsInGroup.Max(a => a.count);
						allCards[i].sprite =
							groupCoin.itemsInGroup
							         .Find(a => a.count >= maxCoin).sprite;
					}
					else
						allCards[i].sprite = pickedItem.sprite;
				}else
				{
					int groupIndex = Random.Range(0, groups.Count);
					int itemIndex = Random.Range(0, groups[groupIndex].itemsInGroup.Count);
				allCards[i].sprite = groups[groupIndex].itemsInGroup[itemIndex].sprite;
				}
			}
			

			yield return null;
		}


		/// <summary>
		/// Scans LevelPackType values in ascending order and stops at the first whose int value is
		/// not in OpenedPacks. With opened {0, 1} and values 0 to 2, closedLevelPack becomes 2. If
		/// every pack is open, hasClosedLevelPack ends false.
		/// </summary>
		private void GetRandomLevelPack()
		{
			foreach (LevelPackType type in Enum.GetValues(typeof(LevelPackType)))
			{
				var index = (int) type;
				if (PlayerGlobalSettings.Instance.OpenedPacks.Exists(a => a == index))
				{
					hasClosedLevelPack = false;
				}
				else
				{
					hasClosedLevelPack = true;
					closedLevelPack = index;
					return;
					
				}
			}
		}

		/// <summary>
		/// Read by Roulette.GetPrize to grant the pack found by GetRandomLevelPack.
		/// </summary>
		internal bool hasClosedLevelPack;
		internal int closedLevelPack;
		/// <summary>
		/// Outcome drawn in TableRun. GetItem copies it and resets it to null.
		/// </summary>
		internal Item pickedItem;

		#region Exchanging

		[SerializeField] private ExchangePricing exchangePricing;

		[Serializable]
		private struct ExchangePricing
		{
			/// <summary>
			/// Coin amounts paid by ExchangeEnergyForCoins for energy counts 1, 2 and 3, and for
			/// any other count.
			/// </summary>
			[SerializeField] internal int PriceForOneEnergy;
			[SerializeField] internal int PriceForTwoEnergy;
			[SerializeField] internal int PriceForThreeEnergy;
			[SerializeField] internal int PriceForFourEnergy;
		}

		#endregion
		
		private CharacterObject pickedCharacter;
		private CharacterObject pickedSpecialCharacter;

		internal void AwakeTable(MonoBehaviour mono)
		{
			mono.StartCoroutine(TableRun());
		}

		private float totalChanceHelperG;
		/// <summary>
		/// Refreshes the ranges first, so current boosts count. The tutorial stages bypass the
		/// draw: RouletteOne returns the first coin item with the largest count, and
		/// RouletteOneAfterObvolin returns the first energy item with the largest count, raised by
		/// one.
		/// </summary>
		internal Item PickItem()
		{
			ValidateTable();

			if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne)
			{
				Group groupCoin = groups.Find(a => a.groupType == GroupType.金币);
				int maxCoin = groupCoin.itemsInGroup.Max(a => a.count);
				return groupCoin.itemsInGroup
				                .Find(a => a.count >= maxCoin);

			}

			if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)
			{
				Group groupEnergy = groups.Find(a => a.groupType == GroupType.能量);
				int maxEnergy = groupEnergy.itemsInGroup.Max(a => a.count);
				Item item = groupEnergy.itemsInGroup
				                       .Find(a => a.count >= maxEnergy);
				item.count++;
				return item;
			}
			// Float Random.Range includes both ends, and Find takes the first match with inclusive
			// bounds. A draw on a shared boundary therefore goes to the earlier entry: with groups
			// [0,40] and [40,100], a draw of 40 picks the first.
			float pickedNumberG = Random.Range(0, totalChanceHelperG);
			
			Group group = groups.Find(a => a.rangeFrom <= pickedNumberG && a.rangeTo >= pickedNumberG);
			
			float pickedNumberI = Random.Range(0f, group.totalChanceHelperI);

			Item pickedI = group.itemsInGroup.Find(a => a.rangeFrom <= pickedNumberI && a.rangeTo >= pickedNumberI);
			
			if (pickedI != null)
			{
				return pickedI;
			}


			// When no item range holds the draw, this falls back to the first item with the
			// highest base Chance().
			return group.itemsInGroup.Find(a => a.Chance() ==
			                                    group.itemsInGroup.Max(b => b.Chance()));
		}

		/// <summary>
		/// Copying lets the exchanges change the result without touching the table's item. Energy
		/// becomes coins once the player has 5 or more energy and the stage is CoinWalletWindow or
		/// later. A skin is exchanged when no locked character of its kind remains.
		/// </summary>
		internal Item GetItem(int EnergyCount)
		{
			Item pickedItem = new Item(this.pickedItem);
			this.pickedItem = null;
			if (pickedItem.groupType == GroupType.能量)
			{
				if (EnergyCount >= 5 && PlayerGlobalSettings.Instance.CustomMenu >= CustomMenuStages.CoinWalletWindow)
				{
					return ExchangeEnergyForCoins(pickedItem);
				}
			}
			else if (pickedItem.groupType == GroupType.皮肤)
			{
				if (pickedItem.itemType == ItemType.regular && !IsHasClosedSkin())
				{
					return ExchangeCharacter(pickedCharacter, pickedItem);
				}

				if (pickedItem.itemType == ItemType.rare && !IsHasClosedSpecialSkin())
				{
					return ExchangeCharacter(pickedSpecialCharacter, pickedItem);
				}
				return pickedItem;
			}


			return pickedItem;
		}


		/// <summary>
		/// A special character gives 300 灵魂 with the sprite of the highest-count soul item.
		/// Anything else, including null, gives 2700 金币 with the sprite of the highest-count coin
		/// item. The prize card is repainted to match.
		/// </summary>
		internal Item ExchangeCharacter(CharacterObject charToExchange, Item itemForExchange)
		{
			if (charToExchange != null && charToExchange.isSpecial)
			{
				Group groupSouls = groups.Find(a => a.groupType == GroupType.灵魂);
				itemForExchange.groupType = GroupType.灵魂;
				itemForExchange.type = RewardType.souls;
				itemForExchange.count = 300;
				int maxSouls = groupSouls.itemsInGroup.Max(a => a.count);

				itemForExchange.sprite = groupSouls.itemsInGroup
				                           .Find(a => a.count >= maxSouls).sprite;

				//change in UI
				allCards[allCards.Count - 2].sprite = itemForExchange.sprite;
				return itemForExchange;
			}

			Group groupCoin = groups.Find(a => a.groupType == GroupType.金币);
			itemForExchange.groupType = GroupType.金币;
			itemForExchange.type = RewardType.coins;
			itemForExchange.count = 2700;
			int maxCoin = groupCoin.itemsInGroup.Max(a => a.count);
			itemForExchange.sprite = groupCoin.itemsInGroup
			                              .Find(a => a.count >= maxCoin).sprite;

			//change in UI
			allCards[allCards.Count - 2].sprite = itemForExchange.sprite;
			return itemForExchange;
		}

		internal Item ExchangeEnergyForCoins(Item itemForExchange)
		{
			Group groupCoin = groups.Find(a => a.groupType == GroupType.金币);
			itemForExchange.groupType = GroupType.金币;

			itemForExchange.type = RewardType.coins;
			// Counts 1 to 3 map to their own price, and every other count, such as 4 or 6, uses
			// PriceForFourEnergy. The sprite comes from the first coin item whose count reaches
			// the price, so a price of 500 over coin items 300, 600 and 900 takes the 600 sprite.
			if (itemForExchange.count == 1)
			{
				itemForExchange.count = exchangePricing.PriceForOneEnergy;
			}
			else if (itemForExchange.count == 2)
			{
				itemForExchange.count = exchangePricing.PriceForTwoEnergy;
			}
			else if (itemForExchange.count == 3)
			{
				itemForExchange.count = exchangePricing.PriceForThreeEnergy;
			}
			else
			{
				itemForExchange.count = exchangePricing.PriceForFourEnergy;
			}

			itemForExchange.sprite = groupCoin.itemsInGroup
			                              .Find(a => a.count >= itemForExchange.count).sprite;
			//change in UI
			allCards[allCards.Count - 2].sprite = itemForExchange.sprite;

			return itemForExchange;
		}

		internal CharacterObject GetPickedCharacter()
		{
			return pickedCharacter;
		}

		internal CharacterObject GetPickedSpecialCharacter()
		{
			return pickedSpecialCharacter;
		}

		[SerializeField] private List<HeroType> charsToReward = new List<HeroType>();
		/// <summary>
		/// Creates one CharacterObject per entry of charsToReward, named after its hero type, and
		/// collects what LoadManager.Load returns for it from the character path. It runs again on
		/// every lock check, so the results follow the saved state.
		/// </summary>
		private List<CharacterObject> DataSet()
		{
			var list = new List<CharacterObject>();
			var path = PathManager.GetCharacterPath();
			foreach (var heroType in charsToReward)
			{
				var name = heroType.ToString();
				var instance = ScriptableObject.CreateInstance<CharacterObject>();
				instance.characterType = heroType;
				list.Add(LoadManager.Load<CharacterObject>(instance, name, path));
				// HideAndDontSave keeps Unity from showing or saving the temporary instance.
				instance.hideFlags = HideFlags.HideAndDontSave;
			}

			return list;
		}

		private bool IsHasClosedSkin()
		{
			return DataSet().Exists(a => !a.isUnlocked && !a.isSpecial);
		}

		private bool IsHasClosedSpecialSkin()
		{
			return DataSet().Exists(a => !a.isUnlocked && a.isSpecial);
		}

		/// <summary>
		/// Joker takes priority while it is locked. Otherwise this returns the first locked
		/// non-special character, or null when none is left.
		/// </summary>
		private CharacterObject GetLockedHeroType()
		{
			var dataSet = new List<CharacterObject>();
			dataSet.AddRange(DataSet());

			var jokerType = dataSet.Find(a => a.characterType == HeroType.Joker);

			if (!jokerType.isUnlocked)
			{
				return jokerType;
			}

			//&& !a.isSpecial = "!isSpecial" makes us to don`t consider the(-s) skin(-s) as a skin (-s), 
			//but this skin(-s) as (a) special skin (-s)!
			return dataSet.Find(a => !a.isUnlocked && !a.isSpecial);
		}

		/// <summary>
		/// Same rule for the special pool, with HarleyQueen taking priority.
		/// </summary>
		private CharacterObject GetSpecialLockedHeroType()
		{
			var dataSet = new List<CharacterObject>();
			dataSet.AddRange(DataSet());

			var specialSkin = dataSet.Find(a => a.characterType == HeroType.HarleyQueen);

			if (!specialSkin.isUnlocked)
			{
				return specialSkin;
			}

			return dataSet.Find(a => !a.isUnlocked && a.isSpecial);
		}

		/// <summary>
		/// Serializable pair of a hero type and a sprite, exposed through getters.
		/// </summary>
		[Serializable]
		private class Avatar
		{
			[SerializeField] private HeroType type;
			[SerializeField] private Sprite sprite;

			internal HeroType GetCharacterType()
			{
				return type;
			}

			internal Sprite GetSprite()
			{
				return sprite;
			}
		}

		/// <summary>
		/// Serializable pair of a level-pack type and a sprite, exposed through getters.
		/// </summary>
		[Serializable]
		private class LevelPackAvatar
		{
			[SerializeField] private LevelPackType type;
			[SerializeField] private Sprite sprite;

			internal LevelPackType GetLevelPackType()
			{
				return type;
			}

			internal Sprite GetSprite()
			{
				return sprite;
			}
		}
	}
}
