/*
 * Keeps one persistent controller alive across scenes. On start it makes sure the shared player,
 * daily-quest and upgrade data objects exist before anything reads them, turns ads off when the
 * player setting asks, and sets frame pacing and screen sleep once. IsLocal tells whether an actor
 * number belongs to the local player, both online and offline.
 */
using Cinemachine;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Ragdoll;
using Photon.Pun;
using Random = UnityEngine.Random;
using Ragdoll.Upgrades;

public class GlobalController : MonoBehaviour
{
	public static GlobalController instance;

	public PublishReferences publish;

	public bool useAds;

	public LevelSettings gameSettings;

	public AchievementListData achievements;

	public DailyQuestList dailyQuest;

	public Screenshot screenshot;

	public NotificationWrapper notifications;

	AdsModel ads;


	void Awake()
	{
		// Runs first so that a duplicate copy is destroyed and only the first instance becomes the
		// shared one.
		SingletoneInit();
		if (instance != this)
			return;

		LoadAllData();
		
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		// A value of -1 keeps the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void LoadAllData()
	{
		// Must come before the NoAds check below, which reads the settings object this call
		// creates.
		LoadGamePrefs();
		LoadDailyQuestData();
		LoadUpgradesData();

		if (PlayerGlobalSettings.Instance.NoAds)
			useAds = false;

		InitializeAds();
	}

	void InitializeAds()
	{
		if (ads == null)
			ads = ScriptableObject.CreateInstance("AdsModel") as AdsModel;
	}

	void SingletoneInit()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			DestroyImmediate(gameObject);
		}
	}

	protected virtual void LoadGamePrefs()
	{
		if (PlayerGlobalSettings.Instance == null)
			PlayerGlobalSettings.Instance = ScriptableObject.CreateInstance<PlayerGlobalSettings>();
	}

	private void LoadDailyQuestData()
	{
		if (DailyQuestData.Instance == null)
			DailyQuestData.Instance = ScriptableObject.CreateInstance<DailyQuestData>();
	}

	private void LoadUpgradesData()
	{
		if (UpgradesData.Instance == null)
			UpgradesData.Instance = ScriptableObject.CreateInstance<UpgradesData>();

		// Every scene except build index 0 gets bot upgrades set.
		if (SceneManager.GetActiveScene().buildIndex != 0)
			UpgradesData.Instance.SetBotUpgrades();
	}

	public void ClearPersistentData()
	{
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);

		// Removes every file and, recursively, every subfolder of the persistent data path, but
		// keeps the root folder itself.
		foreach (FileInfo file in dir.GetFiles())
			file.Delete();

		foreach (DirectoryInfo subDirectory in dir.GetDirectories())
			subDirectory.Delete(true);
	}

	public bool IsLocal(int id)
	{
		if (PhotonNetwork.IsConnected)
		{
			if (id == PhotonNetwork.LocalPlayer.ActorNumber) return true; else return false;
		}
		else
		{
			// Offline, the local player is always id 0, so only 0 returns true.
			if (id == 0) return true; else return false;
		}
	}
}
