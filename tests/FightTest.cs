// The base of the fight tests: a returning player's save, the game started, and a level loaded the way the
// Launcher loads a bot match; helpers for the fighters and the host commands a fight takes.
using System.Linq;
using ArtificialIntelligence;
using Person;
using Ragdoll.Settings;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

namespace Tests
{
	public abstract class FightTest : GameTest
	{
		/// <summary>Errors logged before the level loaded; a test ends with no more than these.</summary>
		protected int errors;

		/// <summary>The countdown before the fight starts ("startSpawn"), and a little more.</summary>
		protected const string Countdown = "wait 3.5";

		/// <summary>Loads the level with that many bots of the given hero, the player playing the given hero.</summary>
		protected void StartLevel(string level = "Level 1", int bots = 1, string hero = null, string bot = "Man")
		{
			FinishedTutorialsSave();
			Start();
			var opponent = ScriptableObject.CreateInstance<BotOjbect>();
			opponent.currentBot = ScriptableObject.CreateInstance<CharacterObject>();
			opponent.currentBot.characterType = Hero(bot);
			LoadManager.Save(opponent, "Bot", PathManager.GetBotPath());
			Run("wait 2");
			if (hero != null) Select(hero);
			StaticSettings.IsThisGameThisBot = true;
			StaticSettings.botCount = bots;
			errors = Debug.errorCount;
			UnityEngine.SceneManagement.SceneManager.LoadScene(level);
			Run("wait 0.1");
		}

		static HeroType Hero(string name) { return (HeroType)System.Enum.Parse(typeof(HeroType), name); }

		/// <summary>Unlocks and selects the hero, as the character store does.</summary>
		protected static void Select(string hero)
		{
			var data = ScriptableObject.CreateInstance<CharacterObject>();
			data.characterType = Hero(hero);
			data = LoadManager.Load(data, hero, PathManager.GetCharacterPath());
			data.isUnlocked = data.isSelected = true;
			LoadManager.SaveCharacterData(data);
			foreach (HeroType other in System.Enum.GetValues(typeof(HeroType)))
			{
				var o = ScriptableObject.CreateInstance<CharacterObject>();
				o.characterType = other;
				o = LoadManager.Load(o, other.ToString(), PathManager.GetCharacterPath());
				if (other != data.characterType && o.isSelected) { o.isSelected = false; LoadManager.SaveCharacterData(o); }
			}
			PlayerGlobalSettings.Instance.LoadSelectedCharacter();
		}

		internal static Player Me { get { return Player.LocalPlayerInstance.GetComponent<Player>(); } }
		internal static Bot Enemy { get { return Object.FindObjectOfType<Bot>(); } }

		/// <summary>The bot takes the gun and fires it to the left, at the player.</summary>
		protected void EnemyShoots(string gun = "MachineGun")
		{
			Run("touch " + gun + " " + Enemy.name);
			Enemy.gunPos.BotJoystick(Vector2.left);
			Run("wait 0.2");
		}

		/// <summary>Takes the machine gun and shoots the bot until it dies.</summary>
		protected void WinRound()
		{
			var bot = Enemy;
			Run(Countdown, "touch MachineGun Man(Clone)", "aim 1 0", "wait 0.2");
			for (int i = 0; i < 40 && bot.health > 0; i++) Run("hit MachineGunBullet(Clone) " + bot.name, "wait 0.1");
			Run("aim 0 0", "wait 7");
		}

		/// <summary>The bot shoots the player dead; the offer of one more chance is declined.</summary>
		protected void LoseRound()
		{
			Run(Countdown);
			EnemyShoots();
			for (int i = 0; i < 40 && Me.health > 0; i++)
				Run("hit MachineGunBullet(Clone) Man(Clone)", "wait 0.1", "click MoreChanceDecline");
			Run("wait 7");
		}

		protected static int Active(string name)
		{
			return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
		}
	}
}
