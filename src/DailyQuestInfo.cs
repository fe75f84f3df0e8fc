using System;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// One daily quest of the catalogue (title data "DailyQuestList" or DailyQuests/dailyQuestList.json).
/// Its index is the DailyStatName it counts; its progress and claims are the DailyQuestData status of
/// the same index, which exists while it is one of today's quests.
/// </summary>
[Serializable]
public class DailyQuestInfo
{
    public int index;

    public int points;

    public int cPrize;

    public int sPrize;

    [JsonIgnore]
    public Sprite icon;

    public string desc;

    DailyQuestStatus Status()
    {
        return DailyQuestData.Instance.statusList.Find(x => x.questIndex == index);
    }

    public int GetCurrentPoints()
    {
        DailyQuestStatus status = Status();
        return status != null ? status.points : 0;
    }

    public bool Achieved()
    {
        DailyQuestStatus status = Status();
        return status != null && status.IsAchieved();
    }

    public bool IsClaimed()
    {
        DailyQuestStatus status = Status();
        return status != null && status.claimed;
    }

    public bool IsClaimedMore()
    {
        DailyQuestStatus status = Status();
        return status != null && status.claimedMore;
    }

    public bool IsShown()
    {
        DailyQuestStatus status = Status();
        return status != null && status.shown;
    }

    /// <summary>
    /// Whether it is one of today's quests.
    /// </summary>
    public bool isDaily()
    {
        return DailyQuestData.Instance.todaysQuests.Contains(index);
    }

    public void SetClaimed()
    {
        Status().claimed = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }

    public void SetClaimedMore()
    {
        Status().claimedMore = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }

    public void SetShown()
    {
        Status().shown = true;
        DailyQuestData.Instance.SaveToDefaultPath();
    }
}
