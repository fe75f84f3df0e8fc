/*
 * Chooses a random hero for the bot and persists it as a "Bot" save in the bot folder, which
 * GetBotObject and AvatarManager read later. Choices come from the per-hero save files, one per
 * HeroType. GetBotObject only returns a meaningful bot after SetRandomBotObject has run.
 */
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;

internal static class BotSkinManager
{
    private static System.Collections.Generic.List<CharacterObject> DataSet()
    {
        System.Collections.Generic.List<CharacterObject> dataSet = new System.Collections.Generic.List<CharacterObject>();
        string folderPath = PathManager.GetCharacterPath();

        foreach (HeroType hero in (HeroType[])System.Enum.GetValues(typeof(HeroType)))
        {
            string fileName = hero.ToString();
            CharacterObject characterObject = ScriptableObject.CreateInstance<CharacterObject>();
            characterObject.characterType = hero;
            dataSet.Add(LoadManager.Load(characterObject, fileName, folderPath));
            characterObject.hideFlags = HideFlags.HideAndDontSave;
        }
        return dataSet;
    }

    internal static void SetRandomBotObject()
    {
        System.Collections.Generic.List<CharacterObject> dataSet = new System.Collections.Generic.List<CharacterObject>();
        dataSet.Clear();
        dataSet.AddRange(DataSet());
        int max = dataSet.Count;
        // The integer Random.Range excludes its upper bound, so with five heroes the index falls
        // in 0–4.
        int randomID = Random.Range(0, max);
        BotOjbect botObject = ScriptableObject.CreateInstance<BotOjbect>();
        botObject.currentBot = dataSet[randomID];
        LoadManager.Save(botObject, "Bot", PathManager.GetBotPath());
        botObject.hideFlags = HideFlags.HideAndDontSave;
    }

    internal static BotOjbect GetBotObject()
    {
        // Every call creates a fresh instance and reloads the save, so changes to the returned
        // object are not kept.
        BotOjbect botObject = LoadManager.Load(ScriptableObject.CreateInstance<BotOjbect>(), "Bot", PathManager.GetBotPath());
        botObject.hideFlags = HideFlags.HideAndDontSave;
        return botObject;
    }
}
