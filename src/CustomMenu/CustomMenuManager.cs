/*
 * Runs a step-based onboarding whose progress is the saved counter
 * PlayerGlobalSettings.Instance.CustomMenu. Claim raises the counter by one, saves it, and 0.2 s
 * later SetupShop acts on the new value. At step 2 it shows the buy-and-play arrow, raises the
 * shop blocker and opens CharStore(1). At step 4 it lifts the reward blocker and bonus arrow. Each
 * blocker toggle runs through ButtonHandler, so buttons stop being interactable while their
 * blocker is up and are re-enabled one second after it comes down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GiftsTransitions;
using Ragdoll.Menu;
using Project.SceneManager;

namespace CustomMenu
{
	class CustomMenuManager : MonoBehaviour
	{
		[SerializeField] GameObject blocker;

		[SerializeField] List<Button> buttonsForRerwards = new List<Button>();
		[SerializeField] List<Button> buttonsForShop = new List<Button>();
		[SerializeField] GameObject ShopBlocker;

		[SerializeField] GiftsUITransitions transitions;
		[SerializeField] GameObject ArrowBonus;

		[SerializeField] GameObject arrowSMBuyAndPlay;

		[SerializeField] GameObject dailyClaimArrow;

		[SerializeField] GameObject rouletteClaimArrow1;
		[SerializeField] GameObject rouletteClaimArrow2;

		/// <summary>
		/// When daily is true only the daily arrow is toggled; otherwise both roulette arrows are
		/// toggled together.
		/// </summary>
		internal void TurnClaim(bool daily, bool isOn)
		{
			GGManager.Log("CustomMenuManager TurnClaim daily:" + daily.ToString() + "  isOn:" + isOn.ToString());
			if (daily)
			{
				dailyClaimArrow.SetActive(isOn);
			}
			else
			{
				rouletteClaimArrow1.SetActive(isOn);
				rouletteClaimArrow2.SetActive(isOn);
			}
		}

		internal void Turn(bool isOn)
		{
			GGManager.Log("CustomMenuManager Turn:" + isOn.ToString());
			blocker.SetActive(isOn);
			ArrowBonus.SetActive(isOn);
			StartCoroutine(ButtonHandler(buttonsForRerwards, isOn));
		}

		/// <summary>
		/// Sets every button's interactable to the opposite of isOn. Switching on waits one physics
		/// step before disabling, and switching off waits a full second before re-enabling. Calls
		/// that overlap on the same list all run, and the last one to finish decides the final
		/// state.
		/// </summary>
		IEnumerator ButtonHandler(List<Button> buttons, bool isOn)
		{
			if (isOn)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
			buttons.ForEach(a => a.interactable = !isOn);
		}

		internal void TurnForShopOff()
		{
			GGManager.Log("CustomMenuManager TurnForShopOff");
			ShopBlocker.SetActive(false);
			StartCoroutine(ButtonHandler(buttonsForShop, false));
		}

		internal void TurnForShopOn()
		{
			GGManager.Log("CustomMenuManager TurnForShopOn");
			ShopBlocker.SetActive(true);
			StartCoroutine(ButtonHandler(buttonsForShop, true));

		}

		/// <summary>
		/// The counter stops at 4, so once it reaches 4 this method does nothing. For example,
		/// going from 1 to 2 opens the shop step, and going from 3 to 4 lifts the reward blocker.
		/// Any other value only saves.
		/// </summary>
		internal void Claim()
		{
			GGManager.Log("CustomMenuManager Claim");
			if (PlayerGlobalSettings.Instance.CustomMenu < 4)
			{
				PlayerGlobalSettings.Instance.CustomMenu++;
				PlayerGlobalSettings.Instance.SaveToDefaultPath();
				StartCoroutine(SetupShopIE());
			}
		}

		IEnumerator SetupShopIE()
		{
			yield return new WaitForSeconds(0.2f);
			SetupShop();
		}

		void SetupShop()
		{
			GGManager.Log("CustomMenuManager SetupShop");
			if (PlayerGlobalSettings.Instance.CustomMenu == 2)
			{
				

				if (PlayerGlobalSettings.Instance.CustomMenu == 2)
				{
					arrowSMBuyAndPlay.SetActive(true);
					TurnForShopOn();
					// FindObjectOfType returns null when no active Menu exists, and this call then
					// throws.
					FindObjectOfType<Menu>().CharStore(1);
				}
			}
			else if (PlayerGlobalSettings.Instance.CustomMenu == 4)
			{
				Turn(false);
			}
		}

		/// <summary>
		/// Changes only the arrow's anchored y; x is kept as it is.
		/// </summary>
		internal void SetDowndArrowSM(float ValueToSet)
		{
			RectTransform arrowRectTransform = arrowSMBuyAndPlay.GetComponent<RectTransform>();
			arrowRectTransform.anchoredPosition = new Vector2(arrowRectTransform.anchoredPosition.x, ValueToSet);
		}
	}

}
