// The Menu scene's daily reward (calendar banner, claim, double and next-gift buttons, countdown) and the roulette
// (button, cooldown, wheel, prize banner). The reminders (NotificationWrapper) sit on the boot scene's GlobalController.
using System;
using System.Collections.Generic;
using System.IO;
using DailyReward;
using GiftsTransitions;
using Ragdoll.Menu;
using Ragdoll.Roulette;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;
using B = Example.Build;

namespace Example
{
	/// <summary>Daily reward, roulette, reminders.</summary>
	public static partial class MenuDaily
	{
		/// <summary>
		/// Looks up the Menu, CoinsHandler, PackTransition and GameSettingsMenu built earlier in
		/// the scene, builds the daily banner and the roulette, then wires all of them into one
		/// GiftsUITransitions. The roulette button, its timer holder and the connection animation
		/// are created inactive.
		/// </summary>
		public static void Build(Transform canvas)
		{
			var menu = Find<Menu>(canvas);
			var coins = Find<CoinsHandler>(canvas);
			var pack = Find<PackTransition>(canvas);
			var settingsMenu = Find<GameSettingsMenu>(canvas);

			// The transitions object is made first because both DailyBanner and BuildRoulette
			// store a reference to it.
			var transitions = B.Add<GiftsUITransitions>("GiftsUITransitions", canvas);
			var daily = DailyBanner(canvas, menu, transitions, coins, settingsMenu);
			var roulette = BuildRoulette(canvas, transitions);

			var rouletteButton = B.Button("RouletteButton", canvas);
			rouletteButton.gameObject.SetActive(false);
			var timerHolder = B.Image("RouletteTimerHolder", canvas);
			var timer = B.Text("RouletteTimer", timerHolder.transform);
			timerHolder.gameObject.SetActive(false);
			var connection = B.Go("ConnectionAnimation", canvas, typeof(RectTransform));
			connection.SetActive(false);
			B.Set(transitions, "mainMenu", menu);
			B.Set(transitions, "packTransition", pack);
			B.Set(transitions, "rewardComponent", daily);
			B.Set(transitions, "roulette", roulette);
			B.Set(transitions, "timer", timer);
			B.Set(transitions, "slidePlane", B.Go("SlidePlane", canvas, typeof(RectTransform)));
			B.Set(transitions, "rouletteButton", rouletteButton);
			B.Set(transitions, "rouletteTimerHolder", timerHolder);
			B.Set(transitions, "ConnectionAnimation", connection);
			B.Set(transitions, "gameSettingsMenu", settingsMenu);
			// Data runs after the B.Set calls. FromJsonOverwrite only writes fields named in the
			// file, so the references set above stay unless the file names the same fields.
			Data(transitions, "GiftsUITransitions");
			// The menu gets the transitions last, so each now refers to the other.
			B.Set(menu, "transitions", transitions);
		}

		/// <summary>The menu's gift button, the calendar banner of 15 days with its buttons, and the countdown.</summary>
		static DailyRewardComponent DailyBanner(Transform canvas, Menu menu, GiftsUITransitions transitions, CoinsHandler coins, GameSettingsMenu settingsMenu)
		{
			// The gift button opens the banner through menu.EveryDayBonus and starts hidden. The
			// banner itself is shrunk to zero scale rather than deactivated, so its object stays
			// active while it looks closed.
			var bonus = B.Button("DailyBonus", canvas, menu.EveryDayBonus);
			bonus.gameObject.SetActive(false);
			var timer = B.Text("DailyTimer", canvas);

			var banner = B.Go("DailyBanner", canvas, typeof(RectTransform));
			banner.transform.localScale = Vector3.zero;
			// The banner and back handlers are plain objects, not components. The banner handler
			// gets empty button and object arrays and the banner's own Animator.
			var bannerHandler = new BannerAnimationHandler();
			B.Set(bannerHandler, "buttons", new Button[0]);
			B.Set(bannerHandler, "gameObjects", new GameObject[0]);
			B.Set(bannerHandler, "animator", banner.AddComponent<Animator>());
			var back = B.Button("DailyBack", banner.transform, menu.EveryBonusBack);
			var backHandler = new ButtonAnimationHandler { animator = back.gameObject.AddComponent<Animator>() };
			B.Set(menu, "everydayBonusBanner", bannerHandler);
			B.Set(menu, "everydayBonusBackButton", backHandler);
			B.Set(menu, "bonusButton", bonus.gameObject);

			var daily = banner.AddComponent<DailyRewardComponent>();
			// Data fills the component from its JSON before the loop at the end reads
			// daily.gifts.Count, so the number of calendar days comes from the file; an empty
			// gifts list gives no days.
			Data(daily, "DailyRewardComponent");
			daily.TextForTimer = timer;
			daily.transitions = transitions;
			daily.gameSettingsMenu = settingsMenu;
			daily.bonusButtonGameObject = bonus.gameObject;
			daily.button = B.Button("DailyClaim", banner.transform);
			daily.doubleButton = B.Button("DailyDouble", banner.transform);
			daily.adsButton = B.Button("DailyNext", banner.transform);
			foreach (var b in new[] { daily.button, daily.doubleButton, daily.adsButton }) b.gameObject.SetActive(false);
			B.Set(daily, "coinReciever", coins);

			// Customizer and DailyRewardComponent refer to each other: daily.customizer here,
			// mainComponent on the next line.
			var customizer = B.Blanks(banner.AddComponent<Customizer>());
			daily.customizer = customizer;
			B.Set(customizer, "mainComponent", daily);
			var window = B.Image("DailyActiveWindow", banner.transform);
			B.Set(customizer, "activeWindow", window);
			B.Set(customizer, "activeWindowRewardIcon", B.Image("DailyActiveIcon", window.transform));
			B.Set(customizer, "activeWindowDayText", B.Text("DailyActiveDay", window.transform));
			customizer.coin2 = B.Add<SpriteRenderer>("DailyActiveCoins", window.transform);
			customizer.coin3 = B.Add<SpriteRenderer>("DailyActiveManyCoins", window.transform);
			customizer.soul = B.Add<SpriteRenderer>("DailyActiveSouls", window.transform);
			customizer.blood = B.Add<SpriteRenderer>("DailyActiveEnergy", window.transform);
			customizer.skinAnimation = B.Go("DailyActiveSkin", window.transform);
			// Days are numbered from 1 and only the last is a chest day. With 15 gifts, Day1 to
			// Day14 get false and Day15 gets true.
			for (int i = 1; i <= daily.gifts.Count; i++)
				customizer.days.Add(CalendarDay(banner.transform, "Day" + i, i == daily.gifts.Count));
			return daily;
		}

		/// <summary>
		/// Builds both looks of one day: the normal image with its icon, amount window and label,
		/// and a parallel set under names with "Selected". The selected image and the
		/// claimed-effect animator start inactive, so a new day shows its normal look.
		/// </summary>
		static Day CalendarDay(Transform parent, string name, bool chest)
		{
			var day = B.Add<Day>(name, parent);
			day.isChestDay = chest;
			day.rewardNormal = B.Image(name + "Normal", day.transform);
			day.rewardNormalIcon = B.Image(name + "NormalIcon", day.rewardNormal.transform);
			day.normalTextMiniWindow = B.Image(name + "NormalWindow", day.rewardNormal.transform);
			day.rewardAmountNormal = B.Text(name + "Amount", day.normalTextMiniWindow.transform);
			day.dayNormal = B.Text(name + "Label", day.rewardNormal.transform);
			day.rewardSelected = B.Image(name + "Selected", day.transform);
			day.rewardSelectedIcon = B.Image(name + "SelectedIcon", day.rewardSelected.transform);
			day.selectedTextMiniWindow = B.Image(name + "SelectedWindow", day.rewardSelected.transform);
			day.rewardAmountSelected = B.Text(name + "SelectedAmount", day.selectedTextMiniWindow.transform);
			day.daySelected = B.Text(name + "SelectedLabel", day.rewardSelected.transform);
			day.ClaimedSelectedAnimator = B.Add<Animator>(name + "ClaimedEffect", day.transform);
			day.ClaimedSelectedAnimator.gameObject.SetActive(false);
			day.rewardSelected.gameObject.SetActive(false);
			return day;
		}

		/// <summary>The wheel (cards strip, win effect, the won character) and the prize banner with its claim buttons.</summary>
		static Roulette BuildRoulette(Transform canvas, GiftsUITransitions transitions)
		{
			var roulette = B.Add<Roulette>("Roulette", canvas);
			roulette.gameObject.AddComponent<Animator>();
			var content = B.Add<Animator>("RouletteContent", roulette.transform);
			var cards = new List<Image>();
			// The strip has eight cards, Card1 to Card8, under the content animator. The list is
			// set as allCards after Data has filled the table, so the file's other values are read
			// first.
			for (int i = 1; i <= 8; i++) cards.Add(B.Image("Card" + i, content.transform));
			roulette.table = new RouletteTable();
			Data(roulette.table, "RouletteTable");
			B.Set(roulette.table, "allCards", cards);
			B.Set(roulette, "content", content);
			B.Set(roulette, "WinEffect", B.Add<Animator>("RouletteWinEffect", roulette.transform));
			B.Set(roulette, "visibleArea", B.Image("RouletteArea", roulette.transform));
			B.Set(roulette, "transitions", transitions);
			// BuildWinCharacter reads the table's charsToReward, so it must run after Data has
			// filled the table.
			B.Set(roulette, "winCharacter", BuildWinCharacter(roulette.transform, roulette.table));

			var banner = B.Add<SLayout>("PrizeBanner", roulette.transform);
			B.Set(roulette, "prizeBanner", banner);
			B.Set(roulette, "scaleAnimTime", 0.3f);
			B.Set(roulette, "prizeImg", B.Image("PrizeImage", banner.transform));
			B.Set(roulette, "coin1", B.Go("PrizeCoins", banner.transform));
			B.Set(roulette, "coin2", B.Go("PrizeManyCoins", banner.transform));
			B.Set(roulette, "souls", B.Go("PrizeSouls", banner.transform));
			B.Set(roulette, "blood", B.Go("PrizeEnergy", banner.transform));
			B.Set(roulette, "prizeAmountText", B.Text("PrizeText", banner.transform));
			B.Set(roulette, "prizeAmountTextSecond", B.Text("PrizeAmount", banner.transform));
			B.Set(roulette, "claimButton", B.Button("RouletteClaim", banner.transform));
			B.Set(roulette, "claimXTwoButton", B.Button("RouletteClaimX2", banner.transform));
			return roulette;
		}

		/// <summary>The character shown when a skin is won: one model a hero the roulette gives.</summary>
		static WinCharacter BuildWinCharacter(Transform parent, RouletteTable table)
		{
			var win = B.Add<WinCharacter>("WinCharacter", parent);
			var models = B.Go("WinCharacterModels", win.transform);
			models.SetActive(false);
			// chars is fetched by B.Get and used as a non-generic IList. Its element type is read
			// from the list's generic argument, and instances are made with
			// Activator.CreateInstance(type, true), which also accepts a non-public constructor.
			// This needs chars to be a non-null generic list.
			var chars = (System.Collections.IList)B.Get(win, "chars");
			var avatarType = chars.GetType().GetGenericArguments()[0];
			// One avatar per hero in charsToReward, each given an Animator object named "Win" plus
			// the hero, under the inactive models holder.
			foreach (HeroType hero in (List<HeroType>)B.Get(table, "charsToReward"))
			{
				var avatar = Activator.CreateInstance(avatarType, true);
				B.Set(avatar, "heroType", hero);
				B.Set(avatar, "character", B.Add<Animator>("Win" + hero, models.transform).gameObject);
				chars.Add(avatar);
			}
			B.Set(win, "girlAnimCon", B.Blank<RuntimeAnimatorController>());
			B.Set(win, "manAnimCon", B.Blank<RuntimeAnimatorController>());
			B.Set(win, "parent", B.Go("WinCharacterHolder", win.transform, typeof(RectTransform)).transform);
			return win;
		}

		/// <summary>Reads a component's data file from Assets/Scenes/Menu, as the scene file held it.</summary>
		static void Data(object target, string name)
		{
			// Paths resolve under Application.dataPath, so Assets/Scenes/Menu/<name>.json must
			// exist; a missing file makes File.ReadAllText throw and stops the build.
			JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.dataPath, "Scenes", "Menu", name + ".json")), target);
		}

		static T Find<T>(Transform canvas) where T : Component
		{
			// Searches the canvas first, inactive children included, and only when that finds
			// nothing searches every loaded object of the type.
			return canvas.GetComponentInChildren<T>(true) ?? UnityEngine.Object.FindObjectOfType<T>();
		}
	}
}
