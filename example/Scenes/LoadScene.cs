// The "Load" scene that LevelManager shows before a match: the versus screen (AvatarManager, an avatar a
// HeroType), the search text, the Launcher that starts a bot level or matchmaking, and its Back button.
using System;
using System.Collections;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using B = Example.Build;

namespace Example
{
	public static class LoadScene
	{
		public static void Build()
		{
			Scenes.Camera();
			var canvas = B.Canvas("Canvas").transform;
			var launcher = B.Add<Launcher>("Launcher", null);
			// The launcher and the avatar manager use fixed, different view IDs, 1 and 2, because
			// Photon needs each view ID in a scene to be unique.
			launcher.gameObject.AddComponent<PhotonView>().ViewID = 1;
			launcher.settings = ScriptableObject.CreateInstance<ServerSettings>();
			B.Button("Back", canvas, launcher.BackButton);

			var avatars = B.Add<AvatarManager>("AvatarManager", null);
			avatars.gameObject.AddComponent<PhotonView>().ViewID = 2;
			// Each avatar is a SpriteRenderer with an Animator, placed under the AvatarManager
			// object.
			SpriteRenderer Avatar(string name)
			{
				var avatar = B.Go(name, avatars.transform).AddComponent<SpriteRenderer>();
				avatar.gameObject.AddComponent<Animator>();
				return avatar;
			}
			avatars.avatarPlayer = Avatar("PlayerAvatar");
			avatars.avatarEnemy = Avatar("EnemyAvatar");
			B.Set(avatars, "playerPremiumVS", Avatar("PlayerPremium"));
			B.Set(avatars, "enemyPremiumVS", Avatar("EnemyPremium"));
			B.Set(avatars, "playerAvatarEffect", B.Go("PlayerAvatarEffect", avatars.transform));
			B.Set(avatars, "enemyAvatarEffect", B.Go("EnemyAvatarEffect", avatars.transform));
			B.Set(avatars, "TextSearch", B.Text("SearchText", canvas, "SEARCHING FOR ENEMY...").gameObject);
			// Avatar is a private nested type of AvatarManager, so it is found and built through
			// reflection. CreateInstance with true allows a non-public constructor.
			var avatarType = typeof(AvatarManager).GetNestedType("Avatar", BindingFlags.NonPublic);
			var all = (IList)B.Get(avatars, "all");
			// Adds one entry to the private all list for each HeroType value, with its type and
			// sprite set.
			foreach (HeroType hero in Enum.GetValues(typeof(HeroType)))
				all.Add(B.Set(B.Set(Activator.CreateInstance(avatarType, true), "type", hero), "sprite", B.Blank<Sprite>()));
		}
	}
}
