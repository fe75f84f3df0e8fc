/*
 * Drives a bot's high-level decisions. On each tick it picks what the bot should walk toward: a
 * gun, shield, boost, first-aid kit or an enemy target. It then passes the resulting point to
 * bot.FindPathToPoint. Awake loads the persisted difficulty settings. Start waits for targeting or
 * for the game to begin, then runs either the once-per-second default loop or the per-fixed-update
 * custom loop. Chosen pickups are cached in the hashed fields, so later ticks reuse them until a
 * GopStop call or a path-find failure clears them. MeleeCommand and PathFindCommand check their
 * preconditions in the constructor and immediately invoke the matching callback.
 */
using Ragdoll.Targets;
using Ragdoll.Boosts;
using System;
using System.Collections;
using UnityEngine;
using ArtificialIntelligence.BotDatabase;
using ArtificialIntelligence.Data;
using ArtificialIntelligence.Commands;
using ArtificialIntelligence.Path;
using Ragdoll.Settings;

namespace ArtificialIntelligence.Commands
{
	internal class MainCommander : MonoBehaviour
	{
		/// <summary>
		/// Radius used by BotClosestToPlayer when WeaponGopStop decides whether to switch an
		/// unarmed bot to chasing the target.
		/// </summary>
		[SerializeField]
		private float distance = 5f;

		/// <summary>
		/// Offset from the bot, measured toward the target, used to place the goal point when the
		/// held gun is an acid gun; CustomWalkFromPlayerOneTime also uses it.
		/// </summary>
		[SerializeField]
		private float DistanceForAcidGun = 10f;

		[SerializeField]
		private float anyOtherGunDistance = 10f;

		/// <summary>
		/// Current activity. Each search method sets it, and the custom loop reads it: that loop
		/// only paths to guns while it is WeaponSearch.
		/// </summary>
		[SerializeField]
		internal Command commandType;

		[SerializeField]
		private Bot bot;

		private Database db;

		internal Target targetForCombat;

		internal Transform targetForMovement;

		[SerializeField]
		internal bool useCustomSetup;

		[SerializeField]
		internal bool useCustomSecondSetup;

		/// <summary>
		/// Cached pickup the bot is heading for. While it is non-null, the behaviours reuse it
		/// instead of querying again. The GopStop methods and FailureSetup reset it to null.
		/// </summary>
		internal GunController hashedGun;

		internal Boost hashedBoost;

		internal Shield hashedShield;

		internal FirstAid hashedFirstAidKit;

		[SerializeField]
		internal BotAssetManager assetManager;

		/// <summary>
		/// Set the first time the custom loop sees the bot holding a gun; nothing here resets it.
		/// </summary>
		private bool isFindGunOneTime;

		/// <summary>
		/// Once true, neither branch at the top of the custom loop issues a new command, because
		/// the first branch needs isFindGunOneTime false and the second needs this false.
		/// </summary>
		private bool isBotLostGun;

		private bool isWalkFromPlayerOneTime;

		/// <summary>
		/// Editor-only callback that fills bot from the same GameObject.
		/// </summary>
		private void OnValidate()
		{
			bot = GetComponent<Bot>();
		}

		private void Awake()
		{
			// Must run before SaveGame and MoreThenTenGames, which read and write
			// assetManager.asset.
			assetManager.InitializeAsset();
			// Only the default setup counts games. Example: a stored counter of 19 becomes 20
			// here, so MoreThenTenGames below switches to normal settings.
			if (!useCustomSecondSetup && !useCustomSetup)
			{
				assetManager.SaveGame();
			}
			MoreThenTenGames();
		}

		private IEnumerator Start()
		{
			// Waits until either targeting has started or the game has started, because db and the
			// targets come from bot.targeting.
			yield return new WaitWhile(() => !bot.targeting.IsStart() && !StaticSettings.IsGameStarted);
			db = bot.targeting.db;
			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;
			yield return new WaitForSeconds(1f);
			if (!useCustomSetup && !useCustomSecondSetup)
			{
				StartCoroutine(UpdateCommand());
			}
			else
			{
				StartCoroutine(UpdateCustomCommand());
			}
			bot.onPathFindFailureEvent += new Bot.OnPathFindFailure(FailureSetup);
		}

		private void OnDestroy()
		{
			bot.onPathFindFailureEvent -= new Bot.OnPathFindFailure(FailureSetup);
		}

		/// <summary>
		/// Clears every cached pickup, so the next tick picks items afresh instead of retrying the
		/// destination whose path failed.
		/// </summary>
		private void FailureSetup()
		{
			hashedBoost = null;
			hashedFirstAidKit = null;
			hashedGun = null;
			hashedShield = null;
		}

		private IEnumerator UpdateCustomCommand()
		{
			while (bot.alive)
			{
				if (!bot.IsBotHasGun() && !isFindGunOneTime)
				{
					// Blocks the loop until at least one gun exists; this wait is repeated on
					// every pass while the bot is still unarmed.
					yield return new WaitWhile(() => !db.IsGunExistInDB());
					if (bot.IsBotHasGun())
					{
						commandType = Command.TargetSearch;
					}
					// Runs only while the bot is unarmed and commandType is WeaponSearch; if it
					// starts as anything else, an unarmed bot gets no command here.
					if (commandType == Command.WeaponSearch)
					{
						CustomWeaponSearch();
					}
				}
				else if (bot.IsBotHasGun() && !isBotLostGun)
				{
					CustomTargetSearching();
				}
				// Only in the first custom setup: a bot that once held a gun and no longer does is
				// marked as having lost it and makes a single move.
				if (!useCustomSecondSetup && isFindGunOneTime && !bot.IsBotHasGun())
				{
					isBotLostGun = true;
					if (!isWalkFromPlayerOneTime)
					{
						isWalkFromPlayerOneTime = true;
						CustomWalkFromPlayerOneTime();
					}
				}
				if (bot.IsBotHasGun() && !isFindGunOneTime)
				{
					isFindGunOneTime = true;
				}
				yield return new WaitForFixedUpdate();
			}
		}

		/// <summary>
		/// Re-evaluates the whole priority list once per second until the bot dies.
		/// </summary>
		private IEnumerator UpdateCommand()
		{
			while (bot.alive)
			{
				CommandHandler();
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Priority loop that runs every 0.1 s. It checks a new gun, then the cached gun, then a
		/// better gun, then boosts, then first-aid kits, and finally the target. Shields are not in
		/// this list.
		/// </summary>
		private IEnumerator CommandsHandler()
		{
			while (bot.alive)
			{
				if (IsWeaponExistAndNotHashed())
				{
					FindGun();
				}
				else if (IsWeaponHashedAndAvailable())
				{
					FindHashedGun();
				}
				else if (IsBetterGunExistAndAvailable())
				{
					FindBetterGun();
				}
				else if (IsBoostExisAndNotHashed())
				{
					FindBoost();
				}
				else if (IsBoostHashedAndAvailable())
				{
					FindHashedBoost();
				}
				else if (IsFirstAidKitExistAndNotHeashed())
				{
					FindFistAidKit();
				}
				else if (IsFirstAidKitExistAndAvailable())
				{
					FindFirstKitHashed();
				}
				else if (bot.IsBotHasGun())
				{
					TargetSearchingForGun();
				}
				else
				{
					TargetSearchingMelee();
				}
				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// An unarmed bot goes for a gun while any gun exists; otherwise shield, boost and
		/// first-aid kit are tried, checked only for existence here. Each item behaviour falls back
		/// to WeaponSearchBehaviour when the item is unreachable or disabled in the settings, so
		/// the first match decides the whole tick.
		/// </summary>
		internal void CommandHandler()
		{
			if (!bot.alive)
			{
				return;
			}
			if (!bot.IsBotHasGun() && db.IsGunExistInDB())
			{
				WeaponSearchBehaviour();
				return;
			}
			if (db.IsShieldExistInDB())
			{
				ShieldSearchBehaviour();
				return;
			}
			if (db.IsBoostExistInDB())
			{
				BoostSearchBehaviour();
				return;
			}
			if (db.IsFirstAidExistInDB())
			{
				FirstAidKitSearchBehaviour();
				return;
			}
			if (bot.IsBotHasGun())
			{
				TargetSearchingForGun();
			}
			else
			{
				TargetSearchingMelee();
			}
		}

		/// <summary>
		/// Returns true once the stored counter reaches 20. Each true result also calls
		/// SetNormalSettings, which writes the settings file again.
		/// </summary>
		internal bool MoreThenTenGames()
		{
			bool enoughGamesPlayed = assetManager.asset.gameWithBotPlayed >= 20;
			if (enoughGamesPlayed)
			{
				assetManager.SetNormalSettings();
			}
			return enoughGamesPlayed;
		}

		/// <summary>
		/// Each check here requires the grid node under the item to be walkable, so an item on a
		/// blocked node is ignored.
		/// </summary>
		private bool IsWeaponExistAndNotHashed()
		{
			if (!bot.IsBotHasGun() && db.IsGunExistInDB() && hashedGun == null && bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsWeaponHashedAndAvailable()
		{
			if (!bot.IsBotHasGun() && db.IsGunExistInDB() && hashedGun != null && bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsBetterGunExistAndAvailable()
		{
			if (bot.IsBotHasGun() && db.IsBetterGunExistInDB(bot.botGun) && bot.grid.NodeFromWorldPoint(db.GetBetterGun(bot.botGun).transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsBoostExisAndNotHashed()
		{
			if (db.IsBoostExistInDB() && hashedBoost == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetBoost().transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsBoostHashedAndAvailable()
		{
			if (db.IsBoostExistInDB() && hashedBoost != null && bot.grid.NodeFromWorldPoint(hashedBoost.transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsShieldExistAndNotHashed()
		{
			if (db.IsShieldExistInDB() && hashedShield == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsShieldExistAndAvailable()
		{
			if (db.IsShieldExistInDB() && hashedShield != null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsFirstAidKitExistAndNotHeashed()
		{
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		private bool IsFirstAidKitExistAndAvailable()
		{
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit != null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Inclusive: a target exactly distance units away counts as close.
		/// </summary>
		private bool BotClosestToPlayer(Vector3 targetPosition)
		{
			if (Vector3.Distance(targetPosition, bot.transform.position) <= distance)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Caches the closest gun, so later ticks keep heading for it even if another gun becomes
		/// closer.
		/// </summary>
		private void FindGun()
		{
			commandType = Command.WeaponSearch;
			hashedGun = db.GetClosestGun(bot.transform);
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindHashedGun()
		{
			commandType = Command.WeaponSearch;
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindBetterGun()
		{
			commandType = Command.WeaponSearch;
			hashedGun = db.GetBetterGun(bot.botGun);
			bot.FindPathToPoint(hashedGun.transform.position);
		}

		private void FindBoost()
		{
			commandType = Command.BoostSearch;
			hashedBoost = bot.targeting.GetBoost();
			bot.FindPathToPoint(hashedBoost.transform.position);
		}

		private void FindHashedBoost()
		{
			commandType = Command.BoostSearch;
			bot.FindPathToPoint(hashedBoost.transform.position);
		}

		private void FindShield()
		{
			commandType = Command.ShieldSearch;
			hashedShield = bot.targeting.GetShield();
			bot.FindPathToPoint(hashedShield.transform.position);
		}

		private void FindHashedShield()
		{
			commandType = Command.ShieldSearch;
			bot.FindPathToPoint(hashedShield.transform.position);
		}

		private void FindFistAidKit()
		{
			commandType = Command.FirstAidKitSearch;
			hashedFirstAidKit = bot.targeting.GetFirstAidKit();
			bot.FindPathToPoint(hashedFirstAidKit.transform.position);
		}

		private void FindFirstKitHashed()
		{
			commandType = Command.FirstAidKitSearch;
			bot.FindPathToPoint(hashedFirstAidKit.transform.position);
		}

		/// <summary>
		/// Three cases. A reachable new gun is cached and pathed to. With no cached gun, the bot
		/// chases the target. Otherwise it keeps heading for the cached gun without rechecking
		/// walkability.
		/// </summary>
		private void CustomWeaponSearch()
		{
			if (db.IsGunExistInDB() && hashedGun == null && bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				hashedGun = db.GetClosestGun(bot.transform);
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (hashedGun == null)
			{
				commandType = Command.TargetSearch;
				CustomTargetSearching();
			}
			else
			{
				commandType = Command.WeaponSearch;
				bot.FindPathToPoint(hashedGun.transform.position);
			}
		}

		/// <summary>
		/// Also reached as the fallback of the shield, boost and first-aid behaviours. An armed bot
		/// only looks for a better gun once MoreThenTenGames is true. Every other unmatched case,
		/// including an armed bot when no gun exists, chases the target directly via
		/// TargetSearchingMelee.
		/// </summary>
		private void WeaponSearchBehaviour()
		{
			if (db.IsGunExistInDB() && !bot.IsBotHasGun() && hashedGun == null && bot.grid.NodeFromWorldPoint(db.GetClosestGun(bot.transform).transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				hashedGun = db.GetClosestGun(bot.transform);
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (db.IsGunExistInDB() && !bot.IsBotHasGun() && hashedGun != null && bot.grid.NodeFromWorldPoint(hashedGun.transform.position).walkable)
			{
				commandType = Command.WeaponSearch;
				bot.FindPathToPoint(hashedGun.transform.position);
			}
			else if (db.IsGunExistInDB() && bot.IsBotHasGun() && MoreThenTenGames())
			{
				BetterWeaponSearch();
			}
			else
			{
				TargetSearchingMelee();
			}
		}

		/// <summary>
		/// Keeps range via TargetSearchingForGun when no reachable better gun exists.
		/// </summary>
		private void BetterWeaponSearch()
		{
			if (bot.IsBotHasGun())
			{
				if (db.IsBetterGunExistInDB(bot.botGun) && bot.grid.NodeFromWorldPoint(db.GetBetterGun(bot.botGun).transform.position).walkable)
				{
					commandType = Command.WeaponSearch;
					hashedGun = db.GetBetterGun(bot.botGun);
					bot.FindPathToPoint(hashedGun.transform.position);
				}
				else
				{
					TargetSearchingForGun();
				}
			}
		}

		/// <summary>
		/// Drops the cached gun. If the bot is unarmed and an armed target is within distance, the
		/// bot heads straight for that target.
		/// </summary>
		internal void WeaponGopStop(Target target)
		{
			hashedGun = null;
			if (BotClosestToPlayer(target.transform.position) && target.HasGun() && !bot.IsBotHasGun())
			{
				TargetSearchingMelee();
			}
		}

		private void TargetSearchingMelee()
		{
			commandType = Command.TargetSearch;
			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;
			bot.FindPathToPoint(targetForCombat.transform.position);
		}

		/// <summary>
		/// The goal is a fixed offset from the bot along the direction toward the target, not a
		/// fixed distance from the target.
		/// </summary>
		private void TargetSearchingForGun()
		{
			Vector3 position = bot.targeting.GetTargetForShoot().transform.position;
			Vector3 toTarget = position - transform.position;
			float magnitude = toTarget.magnitude;
			// Divides by the length, so a target at exactly this object's position gives a
			// zero-length vector.
			Vector3 direction = toTarget / magnitude;
			// Example: bot at the origin, target at (20,0,0), non-acid gun with offset 10, goal
			// (10,0,0). If the target were only 4 units away, the goal would lie 6 units past it.
			position = ((bot.botGun.asset.weaponType != WeaponType.AcidGun) ? (bot.transform.position + direction.normalized * anyOtherGunDistance) : (bot.transform.position + direction.normalized * DistanceForAcidGun));
			bot.FindPathToPoint(position);
		}

		private void CustomTargetSearching()
		{
			commandType = Command.TargetSearch;
			targetForCombat = bot.targeting.GetTargetForShoot();
			targetForMovement = targetForCombat.transform;
			bot.FindPathToPoint(targetForCombat.transform.position);
		}

		/// <summary>
		/// Same construction as TargetSearchingForGun but always uses DistanceForAcidGun, so the
		/// goal lies that far from the bot along the direction toward the target.
		/// </summary>
		private void CustomWalkFromPlayerOneTime()
		{
			Vector3 position = bot.targeting.GetTargetForShoot().transform.position;
			Vector3 toTarget = position - transform.position;
			float magnitude = toTarget.magnitude;
			Vector3 direction = toTarget / magnitude;
			position = bot.transform.position + direction.normalized * DistanceForAcidGun;
			bot.FindPathToPoint(position);
		}

		/// <summary>
		/// Requires checkForBoost in the settings. Until SetNormalSettings enables it, a bot with
		/// the flag off falls back to weapon search.
		/// </summary>
		private void BoostSearchBehaviour()
		{
			if (db.IsBoostExistInDB() && hashedBoost == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetBoost().transform.position).walkable && assetManager.asset.checkForBoost)
			{
				commandType = Command.BoostSearch;
				hashedBoost = bot.targeting.GetBoost();
				bot.FindPathToPoint(hashedBoost.transform.position);
			}
			else if (db.IsBoostExistInDB() && hashedBoost != null && bot.grid.NodeFromWorldPoint(hashedBoost.transform.position).walkable && assetManager.asset.checkForBoost)
			{
				commandType = Command.BoostSearch;
				bot.FindPathToPoint(hashedBoost.transform.position);
			}
			else
			{
				WeaponSearchBehaviour();
			}
		}

		/// <summary>
		/// Drops the cached boost so the next tick queries targeting again; the shield and
		/// first-aid variants below work the same way.
		/// </summary>
		internal void BoostGopStop()
		{
			hashedBoost = null;
		}

		/// <summary>
		/// Gated by checkForShields, with the same new-versus-cached split and weapon fallback as
		/// the boost behaviour.
		/// </summary>
		private void ShieldSearchBehaviour()
		{
			if (db.IsShieldExistInDB() && hashedShield == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetShield().transform.position).walkable && assetManager.asset.checkForShields)
			{
				commandType = Command.ShieldSearch;
				hashedShield = bot.targeting.GetShield();
				bot.FindPathToPoint(hashedShield.transform.position);
			}
			else if (db.IsShieldExistInDB() && hashedShield != null && bot.grid.NodeFromWorldPoint(hashedShield.transform.position).walkable && assetManager.asset.checkForShields)
			{
				commandType = Command.ShieldSearch;
				bot.FindPathToPoint(hashedShield.transform.position);
			}
			else
			{
				WeaponSearchBehaviour();
			}
		}

		internal void ShieldGopStop()
		{
			hashedShield = null;
		}

		private void FirstAidKitSearchBehaviour()
		{
			if (db.IsFirstAidExistInDB() && hashedFirstAidKit == null && bot.grid.NodeFromWorldPoint(bot.targeting.GetFirstAidKit().transform.position).walkable && assetManager.asset.checkForFirstAidKit)
			{
				commandType = Command.FirstAidKitSearch;
				hashedFirstAidKit = bot.targeting.GetFirstAidKit();
				bot.FindPathToPoint(hashedFirstAidKit.transform.position);
			}
			else if (db.IsFirstAidExistInDB() && hashedFirstAidKit != null && bot.grid.NodeFromWorldPoint(hashedFirstAidKit.transform.position).walkable && assetManager.asset.checkForFirstAidKit)
			{
				commandType = Command.FirstAidKitSearch;
				bot.FindPathToPoint(hashedFirstAidKit.transform.position);
			}
			else
			{
				WeaponSearchBehaviour();
			}
		}

		internal void FirstAidKitGopStop()
		{
			hashedFirstAidKit = null;
		}
	}
}

namespace ArtificialIntelligence.Commands
{
	/// <summary>
	/// Single-use check-and-dispatch. The constructor either calls trueCallback with the target and
	/// the bot's gun position, or calls falseCallback.
	/// </summary>
	internal class MeleeCommand
	{
		private GunPosition gunPosition;

		private Bot bot;

		private Target target;

		internal MeleeCommand(Bot _bot, Target _target, Action<Target, GunPosition> trueCallback, Action falseCallback)
		{
			bot = _bot;
			gunPosition = bot.gunPos;
			target = _target;
			if (CanExecute(falseCallback))
			{
				Execute(trueCallback);
			}
		}

		private bool CanExecute(Action callback)
		{
			// Melee is chosen only when the bot is unarmed, the target's health is above zero, the
			// first custom setup is off and the target is within 4 units. falseCallback is invoked
			// without a null check, so it must be supplied.
			if (bot != null && target != null && gunPosition != null && !bot.IsBotHasGun() && target.TargetHealth() > 0f && !bot.commander.useCustomSetup && Vector3.Distance(bot.transform.position, target.transform.position) <= 4f)
			{
				return true;
			}
			callback();
			return false;
		}

		private void Execute(Action<Target, GunPosition> action)
		{
			action(target, gunPosition);
		}
	}
	/// <summary>
	/// Constructing it queues a path request from the bot's current position to t, passing
	/// trueCallback along as the request's callback. falseCallback may be null and runs only when
	/// bot is null.
	/// </summary>
	internal class PathFindCommand
	{
		private Bot bot;

		private Vector3 target;

		internal PathFindCommand(Bot b, Vector3 t, Action<Vector3[], bool> trueCallback, Action falseCallback)
		{
			bot = b;
			target = t;
			if (CanExecute(falseCallback))
			{
				Execute(trueCallback);
			}
		}

		private bool CanExecute(Action callback)
		{
			if (bot != null)
			{
				return true;
			}
			callback?.Invoke();
			return false;
		}

		private void Execute(Action<Vector3[], bool> action)
		{
			PathRequestManager.RequestPath(new PathRequest(bot.transform.position, target, action));
		}
	}
}
