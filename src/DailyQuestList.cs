using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The daily quest catalogue. It comes from the title data, or offline from
/// DailyQuests/dailyQuestList.json, which AchievementList copies there from StreamingAssets.
/// </summary>
[CreateAssetMenu(fileName = "DailyQuestList", menuName = "Achievements/Daily Quests")]
public class DailyQuestList : ScriptableObject
{
    public List<DailyQuestInfo> questList = new List<DailyQuestInfo>();

    public List<DailyQuestInfo> achievedQuests = new List<DailyQuestInfo>();

    static string SavePath { get { return Application.persistentDataPath + "/DailyQuests/dailyQuestList.json"; } }

    /// <summary>
    /// Takes a new catalogue, keeping the icons of the quests already known.
    /// </summary>
    public void SetList(List<DailyQuestInfo> list)
    {
        foreach (DailyQuestInfo info in list)
        {
            DailyQuestInfo old = questList.Find(x => x.index == info.index);
            if (old != null && info.icon == null)
                info.icon = old.icon;
        }
        questList = list;
    }

    public void SaveToDefaultPath()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(questList, Formatting.Indented));
    }

    /// <summary>
    /// Makes sure today's quests are set, then lists the quests achieved.
    /// </summary>
    public void CheckQuests()
    {
        if (questList.Count == 0 && File.Exists(SavePath))
            SetList(JsonConvert.DeserializeObject<List<DailyQuestInfo>>(File.ReadAllText(SavePath)));

        DailyQuestData.Instance.SetTodayQuests();
        achievedQuests = questList.FindAll(x => x.Achieved());
    }
}
