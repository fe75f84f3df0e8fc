/*
 * Holds the game's tuning values as one editable asset: round, animation and cooldown timings,
 * network rates, aim and punch numbers, effect prefabs, and share and reminder texts. The
 * Notifications struct builds share messages and schedules reminders through the controller's
 * notification wrapper. It therefore needs GlobalController.instance to be set, with this asset as
 * its gameSettings. ShieldEffects maps a shield type to its effect prefab.
 */
using UnityEngine;
using Ragdoll.Upgrades;

[CreateAssetMenu]
public class LevelSettings : ScriptableObject
{
	/// <summary>
	/// Built on each read from the app's identifier, so it points at the store page of the running
	/// build.
	/// </summary>
	public string facebookPostLink =>  $"https://play.google.com/store/apps/details?id={Application.identifier}";

	[Tooltip("The time for the round")]
	public float roundTime = 60f;

	public float energyCheckTime;

	public float coinAnimationTime;
	public float soulAnimationTime;

	public float delayBeforeSceneLoad;

	public int effectsForScreenshot1;
	public int effectsForScreenshot2;

	public float disableGunTime;

	public float trampolineCooldown;

	public GameObject healEffect;
	public GameObject damageEffect;

	public BotLevels botLevels;
	public LevelPack pvpLevels;

	[Header("MultiPlayer setup")]
	public float timeToLoadSingle;
	public string OverallMultiVersion;
	public bool changeRate;
	public int sendRate;
	public int sendRateOnSerialize;
	public bool showPing;
	public float photonTimeOut;

	[Header("Aim assist")]
	public float distanceToCheck;
	public float assistAngle;

	[Header("Aim Setup")]
	public AimSettings aimSettings;

	[Header("Punch")]
	public float punchDamage;
	public float punchDeathForce;
	public GameObject punchEffect;
	public float punchForce;
	public Vector2 dropGunForce;
	public float dropChance;
	public float takeCooldown;

	public float knuckleRadius;
	public float meleeCooldown;

	public float charStopTimer;

	[Header("Share")]
	public string facebookLinkText;
	public string instagramText;

	[Header("Notifications")]
	public Notifications notifications;

	[Header("Specials")]
	public SpecialSetup specials;

	[Header("LayerMask setup")]
	public LayerSetup layerMask;

	[Header("Upgrades")]
	public UpgradeSettings upgradeSettings;
	[Header("Shield Effects")]
	public ShieldEffects shieldEffects;
}

[System.Serializable]
public struct ShieldEffects
{
	public Effects[] shieldEffects;

	/// <summary>
	/// Returns the shield of the first entry the predicate accepts. When nothing matches,
	/// Array.Find yields a default struct, so the result is null.
	/// </summary>
	public GameObject GetMainEffect(System.Predicate<Effects> match)
	{
		return System.Array.Find(shieldEffects, match).shield;
	}

	[System.Serializable]
	public struct Effects
    {
	    public ShieldType type;
	    public GameObject shield;
    }
}

[System.Serializable]
public struct Notifications
{
	public string[] shareWinText;
	public string[] shareLoseText;
	public string title;
	public string rouletteReady;
	public string chestReady;
	public string dailyQuestReady;

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so with 3 lines the index is 0, 1 or 2. A
	/// blank line and the link text are then appended, and the array must not be empty.
	/// </summary>
	public string GetShareWinText() => shareWinText[UnityEngine.Random.Range(0, shareWinText.Length)] + "\n\n" + GlobalController.instance.gameSettings.facebookLinkText;
	public string GetShareLoseText() => shareLoseText[UnityEngine.Random.Range(0, shareLoseText.Length)] + "\n\n" + GlobalController.instance.gameSettings.facebookLinkText;
	public void ChestNotification(int delayMinutes) => SendNotification(chestReady, delayMinutes);
	public void QuestNotification(int delayMinutes) => SendNotification(dailyQuestReady, delayMinutes);
	public void RouletteReady(int delayMinutes) => SendNotification(rouletteReady, delayMinutes);

	/// <summary>
	/// The delay is given in minutes and is passed through unchanged together with the message.
	/// </summary>
	private void SendNotification(string message,int minutes)
    {
		GlobalController.instance.notifications.AddNotification(minutes, message);
    }
}
