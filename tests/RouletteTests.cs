// Roulette: GiftsUITransitions (button, cooldown), RouletteTable (weighted pick, exchanges), Roulette (spin, prize
// banner, claim), the groups' saved odds and RouletteModManager's bonuses.
using System.Linq;
using System.Text.RegularExpressions;
using Ragdoll.Roulette;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests that need a stopped wheel wait 12 seconds after clicking the roulette button.
	/// </summary>
	public class RouletteTests : GiftsTest
	{
		[Theory]
		[InlineData("RouletteClaim", 1)]
		[InlineData("RouletteClaimX2", 2)]
		public void ASpinGivesItsPrizeOnceOrTwiceClosesTheBannerAndStartsTheCooldown(string button, int times)
		{
			GiftSave(1, 1);
			// Every other group has given all its prizes, so the spin can only land on 金币.
			CoinsOnly();
			MenuStart();
			var screen = Run("click RouletteButton", "wait 12", "screen");
			Assert.Contains(" 金币 获得!", screen);
			int prize = int.Parse(Regex.Match(screen, @"text PrizeAmount: \+(\d+)").Groups[1].Value);
			int coins = Player.Points;
			// Requests are cleared so only the claim's requests are checked.
			ILBridge.Requests.Clear();
			screen = Run("click " + button, "wait 2", "screen");
			Assert.Equal(coins + prize * times, Player.Points);
			Assert.Equal(times == 2, ILBridge.Requests.Contains("rewarded video"));   // the double is a video's reward
			Assert.DoesNotContain("PrizeText", screen);
			Assert.DoesNotContain("button RouletteButton", screen);
			// Right after the claim the timer reads 00:00:4x, and after 60 more seconds the button
			// is back.
			Assert.True(screen.Contains("text RouletteTimer: 00:00:4"), screen);
			Assert.Contains("button RouletteButton\n", Run("wait 60", "screen").Replace("\r", ""));
		}

		[Theory]
		[InlineData(4, false)]
		[InlineData(6, true)]
		public void TheRouletteIsReadyWhenItsCooldownHasPassed(double minutesAgo, bool ready)
		{
			GiftSave(1, 1);
			// The last spin is saved minutesAgo in the past: 4 minutes still shows the timer at
			// 00:00:5x, while 6 makes the button ready.
			RouletteSave(2, minutesAgo);
			MenuStart();
			var screen = Screen();
			Assert.Equal(ready, screen.Contains("button RouletteButton"));
			Assert.Equal(!ready, screen.Contains("text RouletteTimer: 00:00:5"));
		}

		[Fact]
		public void TheWeightedPickHonoursTheGroupsSavedOdds()
		{
			MenuStart();
			var shares = Shares();
			Assert.InRange(shares[GroupType.金币], 0.51, 0.57);   // 10/5*10 of 37
			Assert.InRange(shares[GroupType.灵魂], 0.17, 0.22);   // 6/5*6
			Assert.InRange(shares[GroupType.皮肤], 0.03, 0.07);   // 3/5*3
			Assert.InRange(shares[GroupType.epickSkinsAndLevelPacks], 0.01, 0.04);

			// Odds are saved before Shares calls AwakeTable, which rebuilds the table from the
			// saved odds. 金币 at 0 tries and 10 goods drops out of the picks entirely.
			Odds(GroupType.金币, 0, 10);
			Odds(GroupType.灵魂, 4, 0);
			shares = Shares();
			Assert.False(shares.ContainsKey(GroupType.金币));
			Assert.InRange(shares[GroupType.灵魂], 0.76, 0.84);   // 6/1*6 of 45.8
		}

		[Fact]
		public void LossesAndVideosRaiseTheirItemsWeightsUntilReset()
		{
			MenuStart();
			for (int i = 0; i < 4; i++) RouletteModManager.instance.OnAdsShowed();
			for (int i = 0; i < 3; i++) RouletteModManager.instance.OnLooseCount(true);
			Table.AwakeTable(Roulette);
			// After 4 videos and 3 losses, rebuilding the table gives 金币 1000 a weight of 3 and 能量
			// 1 a weight of 9.
			Assert.Equal(3f, Weight(GroupType.金币, 1000));
			Assert.Equal(9f, Weight(GroupType.能量, 1));
			RouletteModManager.instance.OnLooseCount(false);
			RouletteModManager.instance.DecreaseShowedAdsChance(GroupType.金币);
			// Weights stay raised until a pick after the resets: 1 and 6 again.
			Table.PickItem();
			Assert.Equal(1f, Weight(GroupType.金币, 1000));
			Assert.Equal(6f, Weight(GroupType.能量, 1));
		}

		[Theory]
		[InlineData(5, (int)GroupType.金币, 250)]
		[InlineData(4, (int)GroupType.能量, 2)]
		public void EnergyIsExchangedForCoinsWhenFull(int energy, int group, int count)
		{
			MenuStart();
			Table.AwakeTable(Roulette);
			Table.pickedItem = Find(GroupType.能量, 2);
			// With energy 5 (full), picked energy 2 becomes 250 金币. With 4, it stays energy 2.
			var item = Table.GetItem(energy);
			Assert.Equal(((GroupType)group, count), (item.groupType, item.count));
		}

		[Fact]
		public void ASkinAlreadyOwnedIsExchangedForCoinsOrForSoulsIfSpecial()
		{
			foreach (var hero in new[] { HeroType.Joker, HeroType.Leia, HeroType.Robot, HeroType.SailorMoon, HeroType.Tyson })
				SaveHero(hero, true, false);
			SaveHero(HeroType.HarleyQueen, false, true);
			MenuStart();
			Table.AwakeTable(Roulette);
			var rare = Find(GroupType.皮肤, 1, ItemType.rare);
			rare.sprite = Example.Build.Blank<Sprite>();
			Table.pickedItem = rare;
			Run("wait 0.1");
			// Every other special skin is owned, so the wheel card shows the rare item's sprite.
			Assert.Same(rare.sprite, GameObject.Find("Card7").GetComponent<UnityEngine.UI.Image>().sprite);   // the wheel stops on the special skin that is left

			Table.pickedItem = Find(GroupType.皮肤, 1, ItemType.regular);
			// Every regular hero is owned, so a regular skin becomes 2700 金币.
			var item = Table.GetItem(5);
			Assert.Equal((GroupType.金币, 2700), (item.groupType, item.count));

			Table.pickedItem = Find(GroupType.皮肤, 1, ItemType.rare);
			Assert.Equal(GroupType.皮肤, Table.GetItem(5).groupType);

			// Once HarleyQueen is unlocked too, the rare skin becomes 300 灵魂.
			SaveHero(HeroType.HarleyQueen, true, true);
			Table.pickedItem = Find(GroupType.皮肤, 1, ItemType.rare);
			item = Table.GetItem(5);
			Assert.Equal((GroupType.灵魂, 300), (item.groupType, item.count));
		}

		[Theory]
		[InlineData(CustomMenuStages.RouletteOne, (int)GroupType.金币, 1000)]
		[InlineData(CustomMenuStages.RouletteOneAfterObvolin, (int)GroupType.能量, 4)]
		public void TheMenuTutorialForcesItsPrize(int stage, int group, int count)
		{
			MenuStart();
			Table.AwakeTable(Roulette);
			// The stage is set after AwakeTable, and PickItem returns the tutorial's prize
			// regardless of weights.
			Player.CustomMenu = stage;
			var item = Table.PickItem();
			Assert.Equal(((GroupType)group, count), (item.groupType, item.count));
		}

		[Fact]
		public void TheMenuTutorialsEnergySpinIsClaimedBeforeTheTutorialMovesOn()
		{
			GiftSave(1, 1);
			MenuStart();
			Player.CustomMenu = CustomMenuStages.RouletteOneAfterObvolin;
			int energy = Player.Energy;
			Assert.Contains("text PrizeAmount: +5", Run("click RouletteButton", "wait 12", "screen"));
			Run("click RouletteClaim", "wait 2");
			// Energy and stage are compared as one pair, so the energy total after the claim and
			// the tutorial's next stage are checked together.
			Assert.Equal((energy, CustomMenuStages.CoinWalletWindow), (Player.Energy, Player.CustomMenu));
		}

		/// <summary>Group shares of 4000 picks with a seeded Random, from the groups' saved odds.</summary>
		static System.Collections.Generic.Dictionary<GroupType, double> Shares()
		{
			Table.AwakeTable(Roulette);
			// The seed is set right before the 4000 picks so every run draws the same sequence and
			// the shares stay inside the asserted ranges.
			Random.InitState(7);
			return Enumerable.Range(0, 4000).Select(_ => Table.PickItem().groupType).GroupBy(g => g)
				.ToDictionary(g => g.Key, g => g.Count() / 4000.0);
		}

		/// <summary>Saves a group's odds counters (tries and prizes won in its run), as the group keeps them.</summary>
		static void Odds(GroupType group, int tries, int goods)
		{
			var reward = ScriptableObject.CreateInstance<RouletteReward>();
			// The saved asset carries the group's name, which is how it is tied to that group.
			reward.name = group.ToString();
			reward.tries = tries;
			reward.goods = goods;
			SaveAndLoad.SaveRewardAsset(reward);
		}

		/// <summary>Every group but the coins has given all its prizes of this run.</summary>
		static void CoinsOnly()
		{
			// 金币 gets no entry, so its saved odds are untouched.
			Odds(GroupType.灵魂, 0, 6);
			Odds(GroupType.皮肤, 0, 3);
			Odds(GroupType.能量, 0, 6);
			Odds(GroupType.epickSkinsAndLevelPacks, 0, 2);
		}

		static void SaveHero(HeroType hero, bool unlocked, bool special)
		{
			var data = ScriptableObject.CreateInstance<CharacterObject>();
			data.characterType = hero;
			data.isUnlocked = unlocked;
			data.isSpecial = special;
			// The hero data must be saved before MenuStart so the table sees which skins are
			// owned.
			LoadManager.SaveCharacterData(data);
		}

		/// <summary>
		/// Each access finds the Roulette again, so these always read the current scene.
		/// </summary>
		static Roulette Roulette { get { return Object.FindObjectOfType<Roulette>(); } }
		static RouletteTable Table { get { return Roulette.table; } }

		static Item Find(GroupType group, int count, ItemType type = ItemType.regular)
		{
			// This builds a new Item from the first match, and First throws if the group has no
			// such item.
			return new Item(Table.groups.First(g => g.groupType == group).itemsInGroup.First(i => i.count == count && i.itemType == type));
		}

		static float Weight(GroupType group, int count)
		{
			var item = Table.groups.First(g => g.groupType == group).itemsInGroup.First(i => i.count == count);
			// A weight is the width of the item's pick range.
			return item.rangeTo - item.rangeFrom;
		}
	}
}
