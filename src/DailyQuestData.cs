using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Progress and claims of one of today's quests, keyed by the quest index.
/// </summary>
[Serializable]
public class DailyQuestStatus
{
    public int questIndex;

    public int points;

    // the distinct guns, heroes or levels counted so far
    public List<string> values = new List<string>();

    public bool claimed;

    public bool claimedMore;

    public bool shown;

    public bool IsAchieved()
    {
        DailyQuestInfo info = GlobalController.instance.dailyQuest.questList.Find(x => x.index == questIndex);
        return info != null && points >= info.points;
    }
}

/// <summary>
/// Today's three quests and their progress, saved as dailyQuests.json. A new day picks three new
/// quests at random from the catalogue; changedN marks the slot N re-rolled after a video.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class DailyQuestData : ScriptableObject
{
    public static DailyQuestData Instance { get; set; }

    [JsonProperty] public DateTime day;

    [JsonProperty] public List<int> todaysQuests = new List<int>();

    [JsonProperty] public bool changed0, changed1, changed2;

    [JsonProperty] public List<DailyQuestStatus> statusList = new List<DailyQuestStatus>();

    static string SavePath { get { return Application.persistentDataPath + "/" + "dailyQuests" + ".json"; } }

    void Awake()
    {
        Load();
    }

    public void SetTodayQuests()
    {
        List<DailyQuestInfo> list = GlobalController.instance.dailyQuest.questList;
        // keeps today's quests while they are in the catalogue; nothing to pick before it is loaded
        if (list.Count == 0 || day == DateTime.Now.Date && todaysQuests.Count > 0 && todaysQuests.TrueForAll(i => list.Exists(x => x.index == i)))
            return;

        day = DateTime.Now.Date;
        changed0 = changed1 = changed2 = false;
        todaysQuests.Clear();
        statusList.Clear();
        while (todaysQuests.Count < 3 && todaysQuests.Count < list.Count)
            AddQuest();
        SaveToDefaultPath();
    }

    // adds a random quest that is not one of today's
    int AddQuest()
    {
        List<DailyQuestInfo> free = GlobalController.instance.dailyQuest.questList.FindAll(x => !todaysQuests.Contains(x.index));
        int index = free[UnityEngine.Random.Range(0, free.Count)].index;
        todaysQuests.Add(index);
        statusList.Add(new DailyQuestStatus { questIndex = index });
        return index;
    }

    /// <summary>
    /// Replaces the quest with another one in the same slot.
    /// </summary>
    public void CycleQuest(int questIndex)
    {
        int slot = todaysQuests.IndexOf(questIndex);
        if (slot < 0 || GlobalController.instance.dailyQuest.questList.Count <= todaysQuests.Count)
            return;

        int index = AddQuest();
        todaysQuests.RemoveAt(todaysQuests.Count - 1);
        todaysQuests[slot] = index;
        statusList.RemoveAll(x => x.questIndex == questIndex);
        SaveToDefaultPath();
    }

    public void AddStatistic(DailyStatName stat, int value)
    {
        DailyQuestStatus status = statusList.Find(x => x.questIndex == (int)stat);
        if (status == null)
            return;

        status.points += value;
        SaveToDefaultPath();
    }

    /// <summary>
    /// Counts each gun, hero or level once.
    /// </summary>
    public void AddStatistic(DailyStatName stat, string value)
    {
        DailyQuestStatus status = statusList.Find(x => x.questIndex == (int)stat);
        if (status == null || status.values.Contains(value))
            return;

        status.values.Add(value);
        status.points = status.values.Count;
        SaveToDefaultPath();
    }

    public void Load()
    {
        if (!File.Exists(SavePath))
            SaveToDefaultPath();
        else
            JsonConvert.PopulateObject(File.ReadAllText(SavePath), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    public void SaveToDefaultPath()
    {
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(this, Formatting.Indented));
    }
}
