/*
 * At the start of a bot match, spawns the configured number of bots, at most three, one at each
 * spawn point. Each prefab is picked from allBots by the hero type of BotSkinManager's current
 * bot, and a random bot is chosen when none is set.
 */
using UnityEngine;
using System.Collections.Generic;

class BotCustomizer : MonoBehaviour {
    [SerializeField] private List<BotStruct> allBots = new List<BotStruct>();
    [SerializeField] private Transform[] points;

    private ArtificialIntelligence.Bot bot;

    private void Start() {
        if (Ragdoll.Settings.StaticSettings.IsThisGameThisBot) {
            // Capped at three; bot i is placed at points[i].
            if (Ragdoll.Settings.StaticSettings.botCount > 3)
                Ragdoll.Settings.StaticSettings.botCount = 3;
            for (int i = 0; i < Ragdoll.Settings.StaticSettings.botCount; i++) {
                bot = Instantiate(GetBot(), points[i].transform.position, new Quaternion(0, 0, 0, 0));
                // With several bots, the skin manager moves to a new random bot after each spawn,
                // so the next GetBot call may return a different hero.
                if (Ragdoll.Settings.StaticSettings.botCount > 1)
                    BotSkinManager.SetRandomBotObject();
                // The first bot keeps its prefab layer; the second and third get separate body
                // layers.
                if (i == 1)
                    bot.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondEnemyBodyLayer;
                else if (i == 2)
                    bot.gameObject.layer = GlobalController.instance.gameSettings.layerMask.secondBodyLayer;
            }
        }
    }

    private ArtificialIntelligence.Bot GetBot() {
        UnityEngine.UI.Extensions.CharacterStore.HeroType botType = UnityEngine.UI.Extensions.CharacterStore.HeroType.Man;
        if (BotSkinManager.GetBotObject() != null && BotSkinManager.GetBotObject().currentBot != null)
            botType = BotSkinManager.GetBotObject().currentBot.characterType;
        else {
            BotSkinManager.SetRandomBotObject();
            botType = BotSkinManager.GetBotObject().currentBot.characterType;
        }
        return allBots.Find(a => a.heroType == botType).botPrefab;
    }
}
