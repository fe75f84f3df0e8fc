/*
 * Runs one roulette spin and its prize banner. Spine starts SpineIE, which pauses 2 seconds, takes
 * the prize from table.GetItem, triggers the wheel animation and starts SpineWaiter. SpineWaiter
 * waits 8 seconds, plays the win effect and sound, then OpenBanner scales the banner in and wires
 * the claim buttons to Claim, once with a doubling flag. GetPrize pays the item out after calling
 * the matching RouletteModManager decrease, and CloseBanner scales the banner away and resets the
 * animators. During the RouletteOne and RouletteOneAfterObvolin menu stages the flow also drives
 * CustomMenuManager and overrides the amount shown or granted.
 */
using System.Collections;
using GiftsTransitions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
#pragma warning disable 0649

namespace Ragdoll.Roulette
{
	public partial class Roulette : MonoBehaviour
	{
		/// <summary>
		/// Wheel animator. SpineIE fires its Spine trigger and sets its speed, and RebindContent
		/// resets it two seconds after the banner closes.
		/// </summary>
		[SerializeField] private Animator content;
		/// <summary>
		/// Explosion shown when the prize is revealed. It is kept inactive and rebound to its
		/// default state whenever the banner is hidden.
		/// </summary>
		[SerializeField] private Animator WinEffect;

		[Space(10)]
		[SerializeField] private Image visibleArea;

		/// <summary>
		/// Source of the prize and of the picked characters. SpineIE and OpenBanner read the item
		/// and characters it chose beforehand.
		/// </summary>
		[SerializeField] public RouletteTable table;
		[SerializeField] private GiftsUITransitions transitions;
		[SerializeField] private WinCharacter winCharacter;

		/// <summary>
		/// Trigger names are hashed once, so the Animator calls avoid a string lookup on every
		/// spin.
		/// </summary>
		private readonly int SpineTrigger = Animator.StringToHash("Spine");
		private readonly int ExplosionEffect = Animator.StringToHash("Explosion");

		/// <summary>
		/// Copied into content.speed on each spin, so it scales how fast the wheel animation plays.
		/// </summary>
		[SerializeField] private float AnimationSpeed = 1f;
		internal bool isBannerActive;

		#region PrizeBanner

		[Header("Prize Banner")]
		[SerializeField] private SLayout prizeBanner;
		/// <summary>
		/// Duration shared by the scale-in in OpenBanner and the scale-out in CloseBanner.
		/// </summary>
		[SerializeField] private float scaleAnimTime;

		[SerializeField] private Image prizeImg;

		[SerializeField] private GameObject coin1;
		[SerializeField] private GameObject coin2;
		[SerializeField] private GameObject souls;
		[SerializeField] private GameObject blood;
		[SerializeField] private Text prizeAmountText;
		[SerializeField] private Text prizeAmountTextSecond;
		[SerializeField] private Button claimButton;
		[SerializeField] private Button claimXTwoButton;

		/// <summary>
		/// The banner and the effect both start hidden. The effect is rebound so that its first
		/// explosion plays from the default state.
		/// </summary>
		private void Start()
		{
			prizeBanner.gameObject.SetActive(false);
			WinEffect.gameObject.SetActive(false);
			WinEffect.Rebind();

			GGManager.FindObj("Rou Start");
		}

		/// <summary>
		/// A running animation is cancelled first, so the scale-out does not fight a scale-in that
		/// is still in progress. Objects are deactivated and animators reset only in the completion
		/// callback, once the banner has reached scale 0.
		/// </summary>
		private void CloseBanner(SLayout banner)
		{
			if (banner.isAnimating)
			{
				banner.CancelAnimations();
			}

			prizeBanner.Animate(scaleAnimTime, () => { banner.scale = 0; },
			                    () =>
			                    {
				                    banner.gameObject.SetActive(false);
				                    StartCoroutine(RebindContent(scaleAnimTime, content));
				                    WinEffect.gameObject.SetActive(false);
				                    WinEffect.Rebind();
			                    });

			// In the two tutorial stages, closing the banner logs tutorial step 13 or 26. It then
			// calls Claim and TurnClaim(false, false) on the custom menu.
			if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne ||
			    PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)

			{
				if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne)
				{
					AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(13);
				}
				else if(PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)
				{
					AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(26);
				}

				var customMenuManager = FindObjectOfType<CustomMenu.CustomMenuManager>();
				customMenuManager.Claim();
				customMenuManager.TurnClaim(false, false);
			}

			// Runs straight away rather than after the scale-out, so the shown skin disappears as
			// soon as closing starts.
			winCharacter.DestroyCharacter();
		}

		/// <summary>
		/// Waits a fixed two seconds, then Rebind returns the animator to its default state, so the
		/// wheel is back at its start pose for the next spin.
		/// </summary>
		private IEnumerator RebindContent(float time, Animator animatorToRebind)
		{
			yield return new WaitForSeconds(2f);
			animatorToRebind.Rebind();
		}

		/// <summary>
		/// Enables the banner, picks the icon and writes the labels. It then scales the banner to 1
		/// and wires the buttons once that animation finishes.
		/// </summary>
		private void OpenBanner(SLayout banner, Item item)
		{
			banner.gameObject.SetActive(true);
			SetupPrizeBunnerReward(item);

			// The main label is the count, then the group name, then a fixed suffix; a count of
			// 300 starts it with "300 ". The stage branches below may overwrite it.
			prizeAmountText.text = item.count.ToString()
			                     + " " + item.groupType + " 获得!";
			// From the CoinWalletWindow stage on, the "+count" line appears only for 金币, 灵魂 and 能量
			// prizes and is blank for every other group.
			if (PlayerGlobalSettings.Instance.CustomMenu >= CustomMenuStages.CoinWalletWindow)
			{
				if (item.groupType == GroupType.金币 || item.groupType == GroupType.灵魂 ||
				    item.groupType == GroupType.能量)
				{
					prizeAmountTextSecond.text = "+" + item.count;
				}
				else
				{
					prizeAmountTextSecond.text = "";
				}
			}
			else if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne)
			{
				// The count itself is set, not just the text. The claim lambdas below capture this
				// same item, so the first-stage prize pays 2000.
				item.count = 2000;
				prizeAmountTextSecond.text = "+" + 2000;
				prizeAmountText.text = 2000
				                     + " " + item.groupType + " 获得!";
			}
			else if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)
			{
				// Only the labels change here and item.count keeps its value. GetPrize skips 能量
				// prizes in this stage.
				prizeAmountTextSecond.text = "+" + 5;
				prizeAmountText.text = 5
				                     + " " + item.groupType + " 获得!";
			}


			if (banner.isAnimating)
			{
				banner.CancelAnimations();
			}

			banner.Animate(scaleAnimTime, () => { banner.scale = 1; },
			               () =>
			               {
				               // Old listeners are removed before new ones are added, so reopening
				               // the banner never stacks several Claim calls on one tap.
				               claimButton.onClick.RemoveAllListeners();
				               claimButton.onClick.AddListener(() => { Claim(item); });

				               claimXTwoButton.onClick.RemoveAllListeners();
				               // The doubled claim is wired only while a network is reachable.
				               // Offline, the button is hidden instead.
				               if (Application.internetReachability != NetworkReachability.NotReachable)
				               {
					               claimXTwoButton.onClick.AddListener(() => { Claim(item, true); });
				               }
				               else
				               {
					               claimXTwoButton.gameObject.SetActive(false);
				               }

				               // A skin prize shows the character the table picked: the regular
				               // pick for regular items, the special pick otherwise.
				               if (item.groupType == GroupType.皮肤)
				               {
					               if (item.itemType == ItemType.regular)
					               {
						               winCharacter.SetCharacter(table.GetPickedCharacter().characterType);
					               }
					               else
						               winCharacter.SetCharacter(table.GetPickedSpecialCharacter().characterType);
				               }

				               // Calls TurnClaim(false, true) once the banner is fully open, the
				               // counterpart of CloseBanner's TurnClaim(false, false).
				               if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne)
				               {
					               var customMenuManager = FindObjectOfType<CustomMenu.CustomMenuManager>();
					               customMenuManager.TurnClaim(false, true);
				               }
			               });
		}

		/// <summary>
		/// Chooses the icon from group and count. A 金币 prize of 700 or more shows coin2 (e.g. 800),
		/// and one below 700 shows coin1 (e.g. 500). 能量 shows blood, 灵魂 shows souls, and every
		/// other group shows none.
		/// </summary>
		private void SetupPrizeBunnerReward(Item item)
		{
			if (item.groupType == GroupType.金币 && item.count >= 700)
			{
				coin1.SetActive(false);
				coin2.SetActive(true);
				souls.SetActive(false);
				blood.SetActive(false);
			}
			else if (item.groupType == GroupType.金币 && item.count < 700)
			{
				coin1.SetActive(true);
				coin2.SetActive(false);
				souls.SetActive(false);
				blood.SetActive(false);
			}
			else if (item.groupType == GroupType.能量)
			{
				coin1.SetActive(false);
				coin2.SetActive(false);
				souls.SetActive(false);
				blood.SetActive(true);
			}
			else if (item.groupType == GroupType.灵魂)
			{
				coin1.SetActive(false);
				coin2.SetActive(false);
				souls.SetActive(true);
				blood.SetActive(false);
			}
			else
			{
				coin1.SetActive(false);
				coin2.SetActive(false);
				souls.SetActive(false);
				blood.SetActive(false);
			}
		}

		#endregion

		#region SpineController

		/// <summary>
		/// Hides any previous banner, waits two seconds, and fetches the prize before starting the
		/// wheel, so the result is fixed before the animation plays. Passing the current Energy
		/// lets the table swap an energy prize for coins.
		/// </summary>
		private IEnumerator SpineIE()
		{
			prizeBanner.gameObject.SetActive(false);

			yield return new WaitForSeconds(2f);
			Item pickedItem = new Item(table.GetItem(PlayerGlobalSettings.Instance.Energy));
			content.SetTrigger(SpineTrigger);
			content.speed = AnimationSpeed;

			// By operator precedence, this hides the doubled claim for 皮肤 or
			// epickSkinsAndLevelPacks prizes, or at any stage up to RouletteOneAfterObvolin. If
			// Instance is null, that last comparison is false.
			if (pickedItem != null && pickedItem.groupType == GroupType.epickSkinsAndLevelPacks ||
			    (pickedItem != null && pickedItem.groupType == GroupType.皮肤 ||
			     PlayerGlobalSettings.Instance?.CustomMenu <= CustomMenuStages.RouletteOneAfterObvolin))
			{
				claimXTwoButton.gameObject.SetActive(false);
			}
			else
			{
				claimXTwoButton.gameObject.SetActive(true);
			}

			StartCoroutine(SpineWaiter(pickedItem));
		}

		/// <summary>
		/// Calls the RouletteModManager decrease that matches the won item. Rare items are matched
		/// by group alone; regular items by group, and for 奖金 only at counts 1 and 3. Any other
		/// combination changes nothing.
		/// </summary>
		private void ResetModifications(Item item)
		{
			if (item.itemType == ItemType.rare)
			{
				RouletteModManager.instance.DecreaseShowedAdsChance(item.groupType);
			}

			if (item.itemType == ItemType.regular)
			{
				if (item.groupType == GroupType.奖金)
				{
					if (item.count == 1)
					{
						RouletteModManager.instance.DecreaseOnePremium();
					}
					else if (item.count == 3)
					{
						RouletteModManager.instance.DecreaseThreePremium();
					}
				}
				else if (item.groupType == GroupType.能量)
				{
					RouletteModManager.instance.DecreaseEnergy();
				}
				else if (item.groupType == GroupType.epickSkinsAndLevelPacks)
				{
					RouletteModManager.instance.DecreaseElite();
				}
				else if (item.groupType == GroupType.皮肤)
				{
					RouletteModManager.instance.DecreaseSkin();
				}
			}
		}

		/// <summary>
		/// Starts a spin. The coroutine is started first, and the tutorial menu hiding and the
		/// roulette statistics run in the same frame, before any prize is known.
		/// </summary>
		internal void Spine()
		{
			StartCoroutine(SpineIE());
			if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOne ||
			    PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)
			{
				var customMenuManager = FindObjectOfType<CustomMenu.CustomMenuManager>();
				customMenuManager.Turn(false);
			}

			PlayFabStats.instance?.IncrementLocalStat(StatName.roulette);
			PlayFabStats.instance?.ShowNewAchievements();
			DailyQuestData.Instance?.AddStatistic(DailyStatName.takeRoulette, 1);
		}

		/// <summary>
		/// Waits 8 seconds after the wheel trigger, starts the explosion and prize sound, then
		/// waits 0.65 seconds more before opening the banner. With SpineIE's delay, that is about
		/// 10.65 seconds after Spine.
		/// </summary>
		private IEnumerator SpineWaiter(Item item)
		{
			yield return new WaitForSeconds(8f);
			WinEffect.gameObject.SetActive(true);
			WinEffect.SetTrigger(ExplosionEffect);
			AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles.roulettePrizeAudio);
			yield return new WaitForSeconds(.65f);

			OpenBanner(prizeBanner, item);
		}

		#endregion

		/// <summary>
		/// Plays the cell tick only for colliders on layer 20, and only while isBannerActive is
		/// set.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer == 20 && isBannerActive)
			{
				AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles.rouletteCellAudio);
			}
		}

		/// <summary>
		/// Currencies go through a scene handler with its animation when one exists; otherwise they
		/// are added to PlayerGlobalSettings directly and saved. A doubled claim multiplies the
		/// count by 2, so 450 coins become 900. Each group branch returns, so at most one payout
		/// happens.
		/// </summary>
		private void GetPrize(Item item,bool isDoubleReward = false)
		{
			ResetModifications(item);
			var groupType = item.groupType;
			var rewardType = item.type;
			//Analytics
			if (isDoubleReward)
			{
				AnalyticsModuleManager.instance?.devToDev.IncrementDPRoulette();
			}
			
			if (groupType == GroupType.金币)
			{
				CoinsHandler coinsHandler = FindObjectOfType<CoinsHandler>();

				if (coinsHandler != null)
				{
					if (!isDoubleReward)
					{
						coinsHandler.AddCoinsAnimation(item.count);
					}
					else
					{
						var doubleReward = item.count * 2;
						coinsHandler.AddCoinsAnimation(doubleReward);
					}
				}
				else
				{
					if (!isDoubleReward)
					{
						AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);

						PlayerGlobalSettings.Instance.Points += item.count;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
					else
					{
						AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addCoins);

						var doubleReward = item.count * 2;
						PlayerGlobalSettings.Instance.Points += doubleReward;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
				}

				return;
			}

			// Energy is not granted in the RouletteOneAfterObvolin stage, even though the banner
			// shows +5 there.
			if (groupType == GroupType.能量)
			{
				if (PlayerGlobalSettings.Instance.CustomMenu == CustomMenuStages.RouletteOneAfterObvolin)
				{
					return;
				}

				EnergyHandler energyHandler = FindObjectOfType<EnergyHandler>();

				if (energyHandler != null)
				{
					if (!isDoubleReward)
					{
						energyHandler.AddEnergyRouletteAndDaily(item.count);
					}
					else
					{
						var doubleReward = item.count * 2;
						energyHandler.AddEnergyRouletteAndDaily(doubleReward);
					}
				}
				else
				{
					if (!isDoubleReward)
					{
						AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles?.addEnergy);

						PlayerGlobalSettings.Instance.Energy += item.count;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
					else
					{
						AudioManager.instance?.PlayOneShotUiMixer(AudioManager.instance?.audioFiles?.addEnergy);

						var doubleReward = item.count * 2;
						PlayerGlobalSettings.Instance.Energy += doubleReward;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
				}


				return;
			}

			if (groupType == GroupType.灵魂)
			{
				SoulsHandler soulsHandler = FindObjectOfType<SoulsHandler>();

				if (soulsHandler != null)
				{
					if (!isDoubleReward)
					{
						soulsHandler.AddSoulsAnimation(item.count);
					}
					else
					{
						var doubleReward = item.count * 2;
						soulsHandler.AddSoulsAnimation(doubleReward);
					}
				}
				else
				{
					if (!isDoubleReward)
					{
						AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);

						PlayerGlobalSettings.Instance.Souls += item.count;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
					else
					{
						AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.addSouls);

						var doubleReward = item.count * 2;
						PlayerGlobalSettings.Instance.Souls += doubleReward;
						PlayerGlobalSettings.Instance.SaveToDefaultPath();
					}
				}

				return;
			}

			// Only level-pack rewards grant anything here, and only when the table found an
			// unopened pack. The doubling flag has no effect on this group or on skins.
			if (groupType == GroupType.epickSkinsAndLevelPacks)
			{
				if (rewardType == RewardType.levelPacks && table.hasClosedLevelPack)
				{
					PlayerGlobalSettings.Instance.OpenedPacks.Add(table.closedLevelPack);
					PlayerGlobalSettings.Instance.SaveToDefaultPath();
				}

				return;
			}

			// Unlocks and saves the table's picked character: the regular or the special one,
			// chosen by itemType. Both inner branches end in the same state.
			if (groupType == GroupType.皮肤)
			{
				if (item.itemType == ItemType.regular)
				{
					CharacterObject character = table.GetPickedCharacter();
					if (!character.isUnlocked)
					{
						character.isUnlocked = true;
						LoadManager.SaveCharacterData(character);
					}
					else
					{
						character.isUnlocked = true;
						LoadManager.SaveCharacterData(character);
					}
				}
				else if (item.itemType == ItemType.rare)
				{
					CharacterObject character = table.GetPickedSpecialCharacter();
					if (!character.isUnlocked)
					{
						character.isUnlocked = true;
						LoadManager.SaveCharacterData(character);
					}
					else
					{
						character.isUnlocked = true;
						LoadManager.SaveCharacterData(character);
					}
				}

				return;
			}
		}
	}
}
