/*
 * Bonus weights that RouletteTable adds to the roulette items' own chances, kept in PlayerPrefs.
 * Losses in a row raise the energy items, games against people the elite items, bought characters
 * the skins, and each watched video the rare items of every group; a win ends the run of losses,
 * and winning an item drops its bonus to zero. A premium item gets premiumChance only while its
 * last win lies premiumHours or more back.
 */
using System;
using UnityEngine;

namespace Ragdoll.Roulette
{
	class RouletteModManager : MonoBehaviour
	{
		internal static RouletteModManager instance;

		[SerializeField] private float premiumChance = 1f;
		[SerializeField] private float premiumHours = 24f;
		[SerializeField] private float energyPerLoose = 1f;
		[SerializeField] private float elitePerGame = 0.5f;
		[SerializeField] private float skinPerPurchase = 1f;
		[SerializeField] private float rarePerAds = 0.5f;

		private const string Energy = "rouletteModEnergy";
		private const string Elite = "rouletteModElite";
		private const string Skin = "rouletteModSkin";
		private const string Ads = "rouletteModAds";
		private const string OnePA = "rouletteModOnePAWon";
		private const string ThreePA = "rouletteModThreePAWon";

		private void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		internal float PremiumChance()
		{
			return premiumChance;
		}

		internal float EnergyChance()
		{
			return PlayerPrefs.GetInt(Energy) * energyPerLoose;
		}

		internal float EliteChance()
		{
			return PlayerPrefs.GetInt(Elite) * elitePerGame;
		}

		internal float SkinChance()
		{
			return PlayerPrefs.GetInt(Skin) * skinPerPurchase;
		}

		internal float AddShowedAdsChanceToRare(GroupType groupType)
		{
			return PlayerPrefs.GetInt(Ads + (int)groupType) * rarePerAds;
		}

		internal bool GetOnePAWonTime()
		{
			return IsPremiumTime(OnePA);
		}

		internal bool GetThreePAWonTime()
		{
			return IsPremiumTime(ThreePA);
		}

		private bool IsPremiumTime(string key)
		{
			long won = long.Parse(PlayerPrefs.GetString(key, "0"));
			return DateTime.UtcNow.Ticks - won >= TimeSpan.FromHours(premiumHours).Ticks;
		}

		internal void DecreaseOnePremium()
		{
			SetPrefs(OnePA, DateTime.UtcNow.Ticks.ToString());
		}

		internal void DecreaseThreePremium()
		{
			SetPrefs(ThreePA, DateTime.UtcNow.Ticks.ToString());
		}

		internal void DecreaseEnergy()
		{
			SetPrefs(Energy, 0);
		}

		internal void DecreaseElite()
		{
			SetPrefs(Elite, 0);
		}

		internal void DecreaseSkin()
		{
			SetPrefs(Skin, 0);
		}

		internal void DecreaseShowedAdsChance(GroupType groupType)
		{
			SetPrefs(Ads + (int)groupType, 0);
		}

		internal void OnLooseCount(bool isLoose)
		{
			SetPrefs(Energy, isLoose ? PlayerPrefs.GetInt(Energy) + 1 : 0);
		}

		internal void OnAdsShowed()
		{
			foreach (int groupType in Enum.GetValues(typeof(GroupType)))
			{
				PlayerPrefs.SetInt(Ads + groupType, PlayerPrefs.GetInt(Ads + groupType) + 1);
			}
			PlayerPrefs.Save();
		}

		internal void OnPlayWithPeople()
		{
			SetPrefs(Elite, PlayerPrefs.GetInt(Elite) + 1);
		}

		internal void OnPurchaseCharacter()
		{
			SetPrefs(Skin, PlayerPrefs.GetInt(Skin) + 1);
		}

		private void SetPrefs(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		private void SetPrefs(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}
}
