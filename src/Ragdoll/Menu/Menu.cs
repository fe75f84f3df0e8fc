/*
 * Drives a Unity main menu screen. On Start it resets the time scale, counts and saves menu
 * entries, sets up the side buttons, positions the character store list and, if no first-play date
 * is stored yet, records one: server time once logged in, or local UTC when offline. Every frame
 * it sends Escape to closing the store or, failing that, the daily bonus banner, and toggles
 * multiplayer buttons as connectivity changes. Opening the daily bonus slides the side buttons out
 * and shows the banner. Going back slides them in after one second and asks server time whether
 * the next gift is ready. Many steps branch on PlayerGlobalSettings.Instance.CustomMenu
 * thresholds.
 */
using System.Collections;
using CustomMenu;
using GiftsTransitions;
using UnityEngine;
using UnityEngine.UI;
using Server.Time;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;

namespace Ragdoll.Menu
{
	class Menu : MonoBehaviour
	{
		#region Fields
		[Header("Open arrows and place cursor over names.")]
		[SerializeField] internal SideButtonsAnimatorHandler Settings = null; 
		[SerializeField] internal SideButtonsAnimatorHandler Quests = null; 
		[SerializeField] internal SideButtonsAnimatorHandler Achievements = null;
		[SerializeField] internal SideButtonsAnimatorHandler characterStoreBackButton = null;

		/// <summary>
		/// Both values are passed to each of the four side buttons in SetSlideButtons, so they
		/// share one slide offset and timing.
		/// </summary>
		[SerializeField] private float hideTime;
		[SerializeField] private float buttonOffset;

		[SerializeField] private ButtonAnimationHandler everydayBonusBackButton;
		[SerializeField] private BannerAnimationHandler everydayBonusBanner;
		[SerializeField] private GameObject bonusButton;
		[SerializeField] private GiftsUITransitions transitions;

		[SerializeField] private ButtonAnimationHandler buttonBot;
		[SerializeField] private ButtonAnimationHandler buttonFriend;
		[SerializeField] private ButtonAnimationHandler buttonCooP;

		[SerializeField] private StoreAnimationHandler storeHandler;
		[SerializeField] internal StoreCharacters store;
		[SerializeField] private ScrollPositionController scrollPositionController;
		[SerializeField] private GameObject EnergyHolderUI;
		[SerializeField] private Button coop;
		[SerializeField] private Button friend;
		#endregion

		/// <summary>
		/// Set only two seconds after EveryDayBonus, so Escape does nothing to the banner while it
		/// is still opening.
		/// </summary>
		private bool isDaylyBannerActive;
		/// <summary>
		/// Remembers the last state applied, so SetMpButton and the friend button are touched only
		/// when connectivity changes, not every frame.
		/// </summary>
		private bool mpButtonsOff;

		private void FirstPlayCallback(System.DateTime dateTime)
		{
			PlayerGlobalSettings.Instance.FirstPlayDateSaved = true;
			PlayerGlobalSettings.Instance.FirstPlay = dateTime;
		}

		/// <summary>
		/// Runs as a coroutine so the first-play date can wait for login without blocking the menu.
		/// </summary>
		private IEnumerator Start()
		{
			GGManager.Log("Menu Start");
			if (!GGManager.isTutorial)
			{
				GGManager.showBannerAds(false);
				Debug.Log("devlog--主界面显示banner");
			}

			Debug.Log("devlog--Menu--Start:" + Time.timeScale);
			// Restores normal speed in case an earlier scene left the game paused or slowed.
			if (Time.timeScale != 1f)
				Time.timeScale = 1f;

			// The saved count drives ScrollPosition, which tries auto-scrolling on every third
			// entry (3, 6, 9, ...).
			PlayerGlobalSettings.Instance.enteringInMenuCount++;
			PlayerGlobalSettings.Instance.SaveToDefaultPath();

			SetSlideButtons();
			characterStoreBackButton.SlideOut();
			ScrollPosition();
			EnergyUIHandler();

			System.Action<System.DateTime> callback = (time) =>
			{
				FirstPlayCallback(time);
			};

			if (!PlayerGlobalSettings.Instance.FirstPlayDateSaved)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					// Polls once per frame until login completes, then requests server time, which
					// FirstPlayCallback stores.
					yield return new WaitWhile(() => !new Server.Time.TimeManager().IsLoginIn());
					new Server.Time.TimeManager().ServerTime(callback);
				}
				else
				{
					FirstPlayCallback(System.DateTime.UtcNow);
					yield return null;
				}

				yield return null;
			}
			else yield return null;
		}

		private void Update()
		{
			// The store takes priority, so when both are open Escape closes the store first.
			if (storeHandler.isActive)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
					CharStoreBack();
			}

			else if (isDaylyBannerActive)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
					EveryBonusBack();
			}

			CheckForButtons();
		}

		private void CheckForButtons()
		{
			// Connectivity is tracked only from CustomMenu 5 upward. Below that the multiplayer
			// buttons are left as they are.
			if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
			{
				if (Application.internetReachability == NetworkReachability.NotReachable && !mpButtonsOff)
				{
					mpButtonsOff = true;
					PlayFabLogin.instance?.SetMpButton(false);
					friend.interactable = false;
				}
				else if (Application.internetReachability != NetworkReachability.NotReachable && mpButtonsOff)
				{
					mpButtonsOff = false;
					PlayFabLogin.instance?.SetMpButton(true);
					friend.interactable = true;
				}
			}
		}

		internal void EnergyUIHandler()
		{
			// Energy UI shows only from CustomMenu 4 upward.
			if (PlayerGlobalSettings.Instance.CustomMenu < 4)
				EnergyHolderUI.SetActive(false);
			else EnergyHolderUI.SetActive(true);
		}

		private void SetSlideButtons()
		{
			Settings.SetSettings(buttonOffset, hideTime);
			Quests.SetSettings(buttonOffset, hideTime);
			Achievements.SetSettings(buttonOffset, hideTime);
			characterStoreBackButton.SetSettings(buttonOffset, hideTime);
		}

		internal bool IsStoreActive()
		{
			return storeHandler.isActive;
		}

		Server.Time.TimeManager timeManager = new Server.Time.TimeManager();

		public void EveryDayBonus()
		{
			// At CustomMenu 5 or above, an offline device gets the no-internet panel and nothing
			// else runs.
			if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					transitions.gameSettingsMenu.OpenNoInternet();
					return;
				}

			StartCoroutine(WaitDayly());

			// Settings is left alone while the store is open, because CharStore has already slid
			// it out.
			if (!IsStoreActive())
				Settings.SlideOut();
			Quests.SlideOut();
			Achievements.SlideOut();
			everydayBonusBanner.ActivateBanner();
			StartCoroutine(DeactivateBonusButton());

			// At CustomMenu 0 the custom menu manager switches its normal state off and its claim
			// state on.
			if (PlayerGlobalSettings.Instance.CustomMenu == 0)
			{
				CustomMenuManager menuManager = FindObjectOfType<CustomMenuManager>();
				menuManager.Turn(false); menuManager.TurnClaim(true, true);
			}
		}

		private IEnumerator WaitDayly()
		{
			yield return new WaitForSeconds(2);
			isDaylyBannerActive = true;
		}

		private IEnumerator DeactivateBonusButton()
		{
			yield return new WaitForSeconds(2.0f);
			bonusButton.Deactivate();
		}

		public void EveryBonusBack()
		{
			// With no Instance the lifted comparison null < 1 is false, so the method still
			// proceeds.
			if (PlayerGlobalSettings.Instance?.CustomMenu < 1)
				return;
			
			isDaylyBannerActive = false;

			StartCoroutine(ActivateBonusButton());
			AudioManager.instance?.BackButton();
			everydayBonusBackButton?.PressButtonAnimation();
			everydayBonusBanner?.DeactivateBanner();
		}

		internal void ActivateBonusButtonOnReady()
		{
			bonusButton.Activate();

			transitions.rewardComponent.adsButton.gameObject.SetActive(false);
			transitions.rewardComponent.button.gameObject.SetActive(true);

			if (transitions.rewardComponent.gifts[transitions.rewardComponent.data.nextGiftID].GetDailyRewardType()
				== DailyReward.DailyRewardType.Skin)
				transitions.rewardComponent.doubleButton.gameObject.SetActive(false);
			else transitions.rewardComponent.doubleButton.gameObject.SetActive(true);

			// Up to CustomMenu 4 the double button stays hidden. Above that it shows unless the
			// next gift is a Skin, which overrides the choice made just above.
			if (PlayerGlobalSettings.Instance.CustomMenu <= 4)
			{
				transitions.rewardComponent.doubleButton.gameObject.SetActive(false);
				return;
			}

			transitions.rewardComponent.doubleButton.gameObject.SetActive(transitions.rewardComponent.gifts[transitions.rewardComponent.data.nextGiftID].GetDailyRewardType()
				!= DailyReward.DailyRewardType.Skin);
		}

		private IEnumerator ActivateBonusButton()
		{
			yield return new WaitForSeconds(1);

			if (!IsStoreActive())
				Settings.SlideIn();
			Quests.SlideIn();
			Achievements.SlideIn();

			// Readiness is checked only when logged in and at CustomMenu 5 or above. Otherwise the
			// bonus button stays deactivated.
			if (timeManager.IsLoginIn() && PlayerGlobalSettings.Instance.CustomMenu >= 5)
			{
				System.Action<System.DateTime> serverCallback = (time) => 
				{
					ServerCallback(time); 
				};
				timeManager.ServerTime(serverCallback);
			}
		}

		private void ServerCallback(System.DateTime serverTime)
		{
			// Readiness compares server ticks against the reset timer. Only then is the bonus
			// button restored and the roulette check ended.
			if (transitions.isDailyReady(serverTime.Ticks, transitions.ResetTimerAsset))
			{
				ActivateBonusButtonOnReady(); 
				transitions.EndCheckingForRoulette();
			}
		}

		public void CharStore(int index)
		{
			GGManager.Log("Menu CharStore" + index);
			// Index 2 is the friend option. Offline, it disables the multiplayer button and opens
			// nothing.
			if (index == 2) if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					PlayFabLogin instance = PlayFabLogin.instance;
					if (instance != null) instance.SetMpButton(false);
					return;
				}

			AudioManager.instance.MenuAndSettingsButtonAudio();

			Settings.SlideOut();
			characterStoreBackButton.SlideIn();

			// Initialization comes before AssignIndex and ScrollPosition, which read the store's
			// character list.
			store.StoreInitialization();

			if (index == 1)
				buttonBot.PressButtonAnimation();
			else if (index == 2)
				buttonFriend.PressButtonAnimation();

			storeHandler.ActivateStore();
			store.AssignIndex(index);
			ScrollPosition();
			store.IsStore = true;
		}

		internal void ScrollPosition()
		{
			// CustomMenu 2 always jumps to the SailorMoon entry and skips the auto-scroller.
			if (PlayerGlobalSettings.Instance.CustomMenu == 2)
			{
				CustomScrollPosition();
				return;
			}
			
			ShopAutoScroller shopAutoScroller = new ShopAutoScroller();
			
			// If the auto-scroller reports it handled the position, the fallback to the selected
			// character is skipped.
			if (PlayerGlobalSettings.Instance.enteringInMenuCount % 3 == 0)
				if (shopAutoScroller.ScrollPosition(scrollPositionController, store, PlayerGlobalSettings.Instance.Points, 
						PlayerGlobalSettings.Instance.Souls)) return;

			SetScrollPosition();
		}

		private void CustomScrollPosition()
		{
			if (scrollPositionController == null)
				scrollPositionController = FindObjectOfType<ScrollPositionController>();
			
			int index = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == HeroType.SailorMoon));

			scrollPositionController.SetScrollPosition(index);
			FindObjectOfType<CustomMenuManager>().TurnForShopOn();
		}

		private void SetScrollPosition()
		{
			if (scrollPositionController == null)
				scrollPositionController =
					FindObjectOfType<ScrollPositionController>();

			// An empty or missing list, or no selected character, falls back to index 0.
			if (store != null && store.maker != null && store.maker.all != null
					&& store.maker.all.Count > 0)
			{
				Character selected = store.maker.all.Find(a => a.GetData().isSelected);

				if (selected != null)
				{
					int index = store.maker.all.IndexOf(selected);
					scrollPositionController.SetScrollPosition(index);
				}
				else scrollPositionController.SetScrollPosition(0);
			}
			else scrollPositionController.SetScrollPosition(0);
		}

		public void CharStoreBack()
		{
			GGManager.Log("Menu CharStoreBack");
			// Below CustomMenu 4 the back action is ignored, so the store stays open.
			if (PlayerGlobalSettings.Instance.CustomMenu < 4)
				return;
			
			AudioManager.instance.BackButton();

			Settings.SlideIn();

			storeHandler.DeactivateStore();
			characterStoreBackButton.SlideOut();
			store.IsStore = false;
			store.SetLogo();
		}
	}
}
