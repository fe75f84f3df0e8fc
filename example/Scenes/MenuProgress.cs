// The menu's progress parts: the upgrades menu (UpgradesMenu), the achievements and daily quests
// panels of GameSettingsMenu with their row prefabs, the new-achievement popup (AchievementList); and the
// results screen's rank badge (RankBadge). GameSettingsMenu and its panels belong to MenuCore: only their row
// prefabs are added here.
using System.Collections.Generic;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
	public static partial class MenuProgress
	{
		/// <summary>
		/// SettingsMenu runs first because the popup needs its redButton. The Upgrades button is
		/// created here and only its click event is passed on; Upgrades adds the listener that
		/// opens the menu.
		/// </summary>
		public static void Build(Transform canvas)
		{
			var settings = SettingsMenu(canvas);
			Achievements(canvas, settings.redButton);
			Upgrades(canvas, B.Button("Upgrades", canvas).onClick);
		}

		/// <summary>The new-achievement popup.</summary>
		public static AchievementList Achievements(Transform canvas, GameObject redButton)
		{
			var list = Ui("AchievementList", canvas).AddComponent<SLayout>().gameObject.AddComponent<AchievementList>();
			list.redButton = redButton;
			list.newAchPanel = Panel("NewAchievements", canvas);
			B.Text("NewAchievementsTitle", list.newAchPanel.transform, "achievement unlocked");
			list.vertGroup = list.newAchPanel.gameObject.AddComponent<VerticalLayoutGroup>();
			// Two tape panels sit under the popup beside the title, the layout group and the two
			// icon rows.
			list.tapeS = new[] { Panel("NewAchievementsTape1", list.newAchPanel.transform), Panel("NewAchievementsTape2", list.newAchPanel.transform) };
			list.achLayout = Ui("NewAchievementIcons", list.newAchPanel.transform).transform;
			list.questLayout = Ui("NewQuestIcons", list.newAchPanel.transform).AddComponent<HorizontalLayoutGroup>();
			list.bronze = Icon("Bronze");
			list.silver = Icon("Silver");
			list.gold = Icon("Gold");
			list.questIcon = Icon("QuestDone");
			list.iconHolder = Resources.AddPrefab("Menu/AchievementIconHolder", go => go.AddComponent<RectTransform>());
			list.maxIconsOnLayout = 6;
			list.onePadding = 40;
			list.twoPadding = 10;
			list.panelAnimTime = 0.3f;
			list.waitBetween = 0.3f;
			return list;
		}

		/// <summary>The rank badge of the results screen (ResultsHandler.rankBadge): the badge and 3 stars for each group of ranks.</summary>
		public static RankBadge RankBadge(Transform parent)
		{
			// Five star groups, one per band of five ranks from 25 down to 1, each a holder with
			// three star images named after the band, such as Ranks6to10Star2.
			var r = Ui("RankBadge", parent).AddComponent<RankBadge>();
			r.badge = B.Image("RankBadgeImage", r.transform);
			r.newRankEffect = Ui("NewRankEffect", r.transform);
			r.newRankEffect.SetActive(false);
			r.appearEffect = Resources.AddPrefab("Menu/StarAppear", go => go.AddComponent<ParticleSystem>());
			r.disappearEffect = Resources.AddPrefab("Menu/StarDisappear", go => go.AddComponent<ParticleSystem>());
			RankImageData Stars(string name)
			{
				var holder = Ui(name, r.transform);
				return new RankImageData { holder = holder, images = new[] { B.Image(name + "Star1", holder.transform), B.Image(name + "Star2", holder.transform), B.Image(name + "Star3", holder.transform) } };
			}
			r.r25_21 = Stars("Ranks21to25");
			r.r20_16 = Stars("Ranks16to20");
			r.r15_11 = Stars("Ranks11to15");
			r.r10_6 = Stars("Ranks6to10");
			r.r5_1 = Stars("Ranks1to5");
			// Renames every rank image held by the global achievements data to "Rank" plus its
			// number; this needs GlobalController.instance to be set.
			foreach (var rank in GlobalController.instance.achievements.rankData.data) rank.img.name = "Rank" + rank.rank;
			return r;
		}

		/// <summary>The upgrades menu, opened by the button whose click event is given (the menu's and the results screen's Upgrade button).</summary>
		public static UpgradesMenu Upgrades(Transform canvas, Button.ButtonClickedEvent open)
		{
			var s = GlobalController.instance.gameSettings.upgradeSettings;
			// Before the menu exists, each upgrade's icon in the shared settings is replaced by a
			// blank sprite named by its kind and 1-based place, so the third weapon's icon becomes
			// Weapon3. CopyName later reads these names off the icons.
			for (int i = 0; i < s.weaponUpgrades.Length; i++) s.weaponUpgrades[i].info.icon = Named("Weapon" + (i + 1));
			for (int i = 0; i < s.shieldUpgrades.Length; i++) s.shieldUpgrades[i].info.icon = Named("Shield" + (i + 1));
			for (int i = 0; i < s.bonusUpgrades.Length; i++) s.bonusUpgrades[i].info.icon = Named("Bonus" + (i + 1));

			var m = B.Add<UpgradesMenu>("UpgradesMenu", canvas);
			// The listener goes on whatever event is passed in, so each button whose onClick is
			// given here opens this same menu.
			open.AddListener(m.OpenUpgrades);
			m.upgradeSettings = s;
			// Uses the same lookup as MenuDaily's Find: the canvas with its inactive children
			// first, then the whole scene.
			m.energyBanner = canvas.GetComponentInChildren<Ragdoll.Menus.BuyCoinsEnergy>(true) ?? Object.FindObjectOfType<Ragdoll.Menus.BuyCoinsEnergy>();
			m.shop = canvas.GetComponentInChildren<RealMoneyShop>(true) ?? Object.FindObjectOfType<RealMoneyShop>();
			// Six durations share 0.2 seconds through one chained assignment.
			m.menuOpenTime = m.moveTime = m.rpAnimTime = m.scaleAnimTime = m.bgTime = m.iconTime = 0.2f;
			m.showTime = 1f;
			m.scrollMod = 1f;
			m.openedTier = Named("TierOpened");
			m.closedTier = Named("TierClosed");

			var panel = m.menuS = Panel("UpgradesPanel", canvas);
			B.Button("UpgradesBack", panel.transform, m.CloseUpgrades);
			m.viewPort = (RectTransform)Ui("UpgradesView", panel.transform).transform;
			m.viewPort.sizeDelta = new Vector2(600, 200);
			m.content = (RectTransform)Ui("UpgradesContent", m.viewPort).transform;
			m.horGroup = m.content.gameObject.AddComponent<HorizontalLayoutGroup>();
			// Each group gets a tab, an EventTrigger on a button (see Trigger), and a rect 100
			// wide per upgrade, so 4 weapon upgrades give a group 400 by 100.
			UpgradeMenuItem Group(string name, int count)
			{
				var tab = Trigger(name + "Tab", panel.transform);
				var group = (RectTransform)Ui(name, m.content).transform;
				group.sizeDelta = new Vector2(100 * count, 100);
				return new UpgradeMenuItem { titleImage = tab.GetComponent<Image>(), titleButton = tab, activeSprite = Named(name + "TabOn"), inactiveSprite = Named(name + "TabOff"), groupRect = group };
			}
			m.weapons = Group("Weapons", s.weaponUpgrades.Length);
			m.shields = Group("Shields", s.shieldUpgrades.Length);
			m.bonuses = Group("Bonuses", s.bonusUpgrades.Length);
			// The icon prefab carries CopyName, so its copies take the logo sprite's name, for
			// example Weapon1, from the sprites named above.
			m.weaponIcon = Resources.AddPrefab("Menu/UpgradeIcon", go =>
			{
				go.AddComponent<Image>();
				go.AddComponent<Button>();
				go.AddComponent<UpgradeIcon>().logo = B.Image("Logo", go.transform);
				go.AddComponent<CopyName>();
			});

			var rp = m.rightPanel = Panel("UpgradeInfo", panel.transform);
			rp.width = 300;
			m.rpBG = rp.GetComponent<Image>();
			m.notFinishedBG = Named("UpgradeInfoBG");
			m.finishedBG = Named("UpgradeFinishedBG");
			m.close = Trigger("UpgradeClose", rp.transform);
			var nf = (m.notFinished = Ui("UpgradeNotFinished", rp.transform)).transform;
			m.upgradeName = B.Text("UpgradeName", nf);
			m.icon = B.Image("UpgradeIcon", nf);
			m.iconEffect = Effect("UpgradeIconEffect", nf);
			m.tier1 = B.Image("UpgradeTier1", nf);
			m.tier2 = B.Image("UpgradeTier2", nf);
			m.tier3 = B.Image("UpgradeTier3", nf);
			// Exactly three fields, UpgradeField1 to UpgradeField3, each with an icon, amount, bar
			// and description; the finished panel below mirrors this with three images.
			m.upgradeFields = new MenuUpgradeField[3];
			for (int i = 0; i < 3; i++)
			{
				var row = Ui("UpgradeField" + (i + 1), nf).transform;
				m.upgradeFields[i] = new MenuUpgradeField { image = B.Image("UpgradeField" + (i + 1) + "Icon", row), amount = B.Text("UpgradeField" + (i + 1) + "Amount", row), progressBar = B.Image("UpgradeField" + (i + 1) + "Bar", row), desc = B.Text("UpgradeField" + (i + 1) + "Desc", row) };
			}
			m.fillMeter = B.Image("UpgradeProgress", nf);
			m.levelText = B.Text("UpgradeLevel", nf);
			m.buyButton = B.Button("UpgradeBuyCoins", nf);
			m.coinsText = B.Text("UpgradeCoinsPrice", m.buyButton.transform);
			m.buySoulsButton = B.Button("UpgradeBuySouls", nf);
			m.soulsText = B.Text("UpgradeSoulsPrice", m.buySoulsButton.transform);

			var fin = (m.finished = Ui("UpgradeFinished", rp.transform)).transform;
			m.finishedRPName = B.Text("UpgradeFinishedName", fin);
			m.finishedIcon = B.Image("UpgradeFinishedIcon", fin);
			m.finishedIconS = m.finishedIcon.gameObject.AddComponent<SLayout>();
			m.finishedIconEffect = Effect("UpgradeFinishedIconEffect", fin);
			m.finishedUpgradeFields = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				m.finishedUpgradeFields[i] = B.Image("UpgradeFinishedField" + (i + 1), fin);
				B.Image("UpgradeFinishedField" + (i + 1) + "Icon", m.finishedUpgradeFields[i].transform);
				B.Text("UpgradeFinishedField" + (i + 1) + "Amount", m.finishedUpgradeFields[i].transform);
			}

			m.bgGetNew = Panel("NewUpgrade", panel.transform);
			m.bgGetNew.gameObject.SetActive(false);
			m.getNewTrigger = Trigger("NewUpgradeSkip", m.bgGetNew.transform);
			// The skip overlay reacts to pointer down, not to click. Trigger also turns a click on
			// its button into a pointer down, so either path calls SkipNewUpgrade.
			var skip = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
			skip.callback.AddListener(data => m.SkipNewUpgrade());
			m.getNewTrigger.triggers.Add(skip);
			m.upgradedField = B.Image("NewUpgradeField", m.bgGetNew.transform);
			m.iconGetNew = m.upgradedField.gameObject.AddComponent<SLayout>();
			m.newUpDescription = B.Text("NewUpgradeDesc", m.bgGetNew.transform);
			m.tapeS = new[] { Panel("NewUpgradeTape1", m.bgGetNew.transform), Panel("NewUpgradeTape2", m.bgGetNew.transform) };
			return B.Blanks(m);
		}

		/// <summary>The row prefabs of GameSettingsMenu's achievements and daily quests panels.</summary>
		static GameSettingsMenu SettingsMenu(Transform canvas)
		{
			// Needs a GameSettingsMenu under the canvas with a UIPooler on the same object; if
			// either is missing, the lines below throw. The achievement row is registered with the
			// pooler under achPanelsParent with pooledAmount 0.
			var g = canvas.GetComponentInChildren<GameSettingsMenu>(true);
			g.achievementPanel = Resources.AddPrefab("Menu/AchievementPanel", AchievementRow);
			g.GetComponent<UIPooler>().itemsToPool.Add(new UIPoolItem { pooledObject = g.achievementPanel, parent = g.achPanelsParent, pooledAmount = 0 });
			g.questPanel = Resources.AddPrefab("Menu/QuestPanel", QuestRow);
			return g;
		}

		static void AchievementRow(GameObject go)
		{
			var a = go.AddComponent<AchievementConstruct>();
			a.icon = B.Image("Icon", go.transform);
			a.achName = B.Text("Name", go.transform);
			a.description = B.Text("Desc", go.transform);
			// The three tier panels T1 to T3 are built the same way; each has its claim button
			// directly under the tier and its claim-more button inside a T<n>MoreGroup child.
			AchievementTierPanel Tier(int n)
			{
				var t = Ui("T" + n, go.transform).transform;
				var more = Ui("T" + n + "MoreGroup", t).transform;
				return new AchievementTierPanel { tierIcon = B.Image("T" + n + "Icon", t), coinPrize = B.Text("T" + n + "Coins", t), soulsPrize = B.Text("T" + n + "Souls", t), progress = B.Image("T" + n + "Bar", t), totalPts = B.Text("T" + n + "Pts", t), claimButton = B.Button("T" + n + "Claim", t), claimMoreBut = B.Button("T" + n + "More", more), disabledBlock = B.Image("T" + n + "Locked", t) };
			}
			a.tier1 = Tier(1);
			a.tier2 = Tier(2);
			a.tier3 = Tier(3);
			// CopyName is added after every child exists, like the quest row below.
			go.AddComponent<CopyName>();
		}

		static void QuestRow(GameObject go)
		{
			var q = go.AddComponent<QuestConstruct>();
			q.icon = B.Image("Icon", go.transform);
			q.description = B.Text("Desc", go.transform);
			q.progress = B.Image("Bar", go.transform);
			q.pts = B.Text("Pts", go.transform);
			q.totalPts = B.Text("Total", go.transform);
			q.prizes = Ui("Prizes", go.transform);
			q.coinsIcon = B.Image("CoinsIcon", q.prizes.transform).gameObject;
			q.coinsPrize = B.Text("Coins", q.coinsIcon.transform);
			q.soulsIcon = B.Image("SoulsIcon", q.prizes.transform).gameObject;
			q.soulsPrize = B.Text("Souls", q.soulsIcon.transform);
			q.lockedPrizes = Ui("LockedPrizes", go.transform);
			q.claimButton = B.Button("Claim", go.transform);
			q.claimMoreBut = B.Button("Double", go.transform);
			q.nextQuestBut = B.Button("Next", go.transform);
			go.AddComponent<CopyName>();
		}

		/// <summary>
		/// Each popup icon prefab is stored at Menu/&lt;name&gt; with one image, a name text, an
		/// Animator and an SLayout.
		/// </summary>
		static GameObject Icon(string name)
		{
			return Resources.AddPrefab("Menu/" + name, go =>
			{
				var icon = go.AddComponent<AchievementIcon>();
				icon.images = new[] { B.Image(name + "Image", go.transform) };
				icon.text = B.Text(name + "Name", go.transform);
				go.AddComponent<Animator>();
				go.AddComponent<SLayout>();
			});
		}

		static GameObject Ui(string name, Transform parent) { return B.Go(name, parent, typeof(RectTransform)); }

		static SLayout Panel(string name, Transform parent)
		{
			return B.Image(name, parent).gameObject.AddComponent<SLayout>();
		}

		/// <summary>
		/// These sprites are blanks that carry only a name, for CopyName and the upgrade tabs to
		/// tell apart.
		/// </summary>
		static Sprite Named(string name)
		{
			var s = B.Blank<Sprite>();
			s.name = name;
			return s;
		}

		/// <summary>An icon's glow (SetGlowShaderTexture), inactive until the panel shows it.</summary>
		static GameObject Effect(string name, Transform parent)
		{
			var go = B.Image(name, parent).gameObject;
			go.AddComponent<SetGlowShaderTexture>();
			go.SetActive(false);
			return go;
		}

		/// <summary>An EventTrigger that a touch reaches: the host's `click` on it is a pointer down, as a tap is.</summary>
		static EventTrigger Trigger(string name, Transform parent)
		{
			var b = B.Button(name, parent);
			var t = b.gameObject.AddComponent<EventTrigger>();
			// The click is forwarded only while the trigger is active and enabled, as a pointer
			// down on the current EventSystem, so entries listening for PointerDown run.
			b.onClick.AddListener(() => { if (t.isActiveAndEnabled) t.OnPointerDown(new PointerEventData(EventSystem.current)); });
			return t;
		}
	}

	/// <summary>
	/// On the copies of one prefab (an achievement row, a quest row, an upgrade icon): puts what the copy shows
	/// before the names of it and its children (Ach7, Quest2, Weapon1), so that `screen` and `click` tell the
	/// copies apart as a player tells them apart by their pictures and places.
	/// </summary>
	public class CopyName : MonoBehaviour
	{
		/// <summary>
		/// Holds the starting name of this object and every child, inactive ones included, keyed by
		/// Transform. It is captured once in Awake, so each rename builds from the starting names
		/// and never from names already prefixed.
		/// </summary>
		readonly Dictionary<Transform, string> names = new Dictionary<Transform, string>();
		string prefix;

		void Awake()
		{
			foreach (var t in GetComponentsInChildren<Transform>(true)) names[t] = t.name;
		}

		/// <summary>
		/// Each frame takes a prefix from the first component found, checked in order
		/// AchievementConstruct, QuestConstruct, UpgradeIcon. An achievement gives "Ach" plus its
		/// info index; a quest gives "Quest" plus its 1-based place in today's quests, or Quest0 if
		/// absent; an icon gives its logo sprite's name. No info or no sprite gives null.
		/// </summary>
		void LateUpdate()
		{
			var a = GetComponent<AchievementConstruct>();
			var q = GetComponent<QuestConstruct>();
			var u = GetComponent<UpgradeIcon>();
			string p = a ? (a.currentInfo != null ? "Ach" + a.currentInfo.index : null)
				: q ? (q.currentInfo != null ? "Quest" + (DailyQuestData.Instance.todaysQuests.IndexOf(q.currentInfo.index) + 1) : null)
				: u && u.logo.sprite ? u.logo.sprite.name : null;
			// Renaming happens only when the prefix changes, so the hierarchy is walked once per
			// new content rather than every frame.
			if (p == null || p == prefix) return;
			prefix = p;
			foreach (var n in names)
				if (n.Key) n.Key.name = n.Key == transform ? p : p + n.Value;
		}
	}
}
