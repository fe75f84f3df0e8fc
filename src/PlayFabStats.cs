/*
 * Keeps the local achievement statistics, caps them at each achievement's current unclaimed tier,
 * and sends them to PlayFab. Statistics go through the cloud script UpdatePlayerStatsByDict as a
 * JSON object mapping statistic name to points, either all at once or one at a time; tier flags go
 * to user data. dataAsset is set in Start, so calls made before Start run against null.
 * UpdateAchievementStatus recomputes custom counts, the login streak, tier flags and the
 * all-achievements count in that order, and SetUserAchievementData runs it before saving.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class PlayFabStats : MonoBehaviour
{
    public static PlayFabStats instance;
	internal AchievementListData dataAsset;
    internal AchievementList list;

    private void Awake()
    {
        // The first instance becomes the shared one; later instances leave it unchanged and stay
        // alive.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        list = FindObjectOfType<AchievementList>();
        // LoginAchievement and SetUserAchievementData read GlobalController.instance.achievements
        // directly instead of this field.
        dataAsset = GlobalController.instance.achievements;
    }

    public void ShowNewAchievements()
    {
        if (list != null)
        {
            list.GetNewAchievements();
        }
    }

    /// <summary>
    /// Update all statistics to cloud
    /// </summary>
    public void UploadAllStats()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            // Skipped without notice when not logged in; results only reach the logging callbacks.
            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest()
                {
                    FunctionName = "UpdatePlayerStatsByDict",
                    FunctionParameter = UpdateAllStatsString(),
                    GeneratePlayStreamEvent = true
                }, OnExecuteCloudFinished, OnErrorShared);
        }
    }
    /// <summary>
    /// Make a JSON object to transfer through a cloud script
    /// </summary>
    private string UpdateAllStatsString()
    {
        Dictionary<string, int> updates = new Dictionary<string, int>();
        // Only the first entry per statistic name is sent: two achievements on one statistic
        // holding 5 and 9 points send 5.
        foreach (AchievementInfo info in dataAsset.achievements)
        {
            //skip empty statistics
            if (info.statisticName == StatName.none)
            {
                continue;
            }

            //avoid duplicate entries
            if (!updates.ContainsKey(info.statisticName.ToString()))
            {
                updates.Add(info.statisticName.ToString(), info.currentPoints);
            }
        }
        // Rank stars travel under the key level; Dictionary.Add throws if a statistic already
        // produced that key.
        updates.Add("level", dataAsset.rankStars);

        return JsonConvert.SerializeObject(updates);
    }

    /// <summary>
    /// Update a certain statistic in the achiev struct
    /// </summary>
    public void UpdateLocalStat(StatName statistic, int value, bool updateNow)
    {
        // Nothing is recorded or uploaded while PlayerGlobalSettings.Instance.CustomMenu is below
        // 5.
        if(PlayerGlobalSettings.Instance.CustomMenu < 5)
        {
            return;
        }
        if (dataAsset.achievements.Count > 0)
        {
            AchievementInfo[] ach = dataAsset.achievements
                .FindAll(a => a.statisticName == statistic).ToArray();
            if (ach.Length != 0)
            {
                foreach (AchievementInfo info in ach)
                {
                    int points = value;
                    // The value is capped at the threshold of the first unclaimed tier: with tier
                    // 1 unclaimed and t1Pts 10, a value of 25 stores 10. Below the cap it is
                    // stored as given, so 0 resets progress, unless the t3got branch returns
                    // first.
                    if (!info.t1claimed && value > info.t1Pts)
                    {
                        points = info.t1Pts;
                    }
                    else if (info.t1claimed && !info.t2claimed && value > info.t2Pts)
                    {
                        points = info.t2Pts;
                    }
                    else if (info.t1claimed && info.t2claimed && !info.t3claimed && value > info.t3Pts)
                    {
                        points = info.t3Pts;
                    }
                    else if (info.t3got)
                    {
                        return;
                    }

                    info.currentPoints = points;
                }
            }
        }
        if (updateNow)
        {
            UploadStat(statistic);
        }
    }

    public void IncrementLocalStat(StatName statistic, int increment = 1, bool updateNow = false)
    {
        if (PlayerGlobalSettings.Instance.CustomMenu < 5)
        {
            return;
        }
        if (dataAsset.achievements.Count > 0)
        {
            AchievementInfo[] ach = dataAsset.achievements
                .FindAll(a => a.statisticName == statistic).ToArray();
            if (ach.Length != 0)
            {
                foreach (AchievementInfo info in ach)
                {
                    int add = increment;
                    // add is chosen so the total lands exactly on the unclaimed tier's threshold:
                    // currentPoints 8, t1Pts 10 and increment 5 give add 2 and a total of 10. If
                    // points already exceed the threshold, say 12, add becomes -2 and pulls them
                    // back to 10.
                    if (!info.t1claimed && info.currentPoints + increment > info.t1Pts)
                    {
                        add = info.t1Pts - info.currentPoints;
                    }
                    else if (info.t1claimed && !info.t2claimed
                        && info.currentPoints + increment > info.t2Pts)
                    {
                        add = info.t2Pts - info.currentPoints;
                    }
                    else if (info.t1claimed && info.t2claimed && !info.t3claimed
                        && info.currentPoints + increment > info.t3Pts)
                    {
                        add = info.t3Pts - info.currentPoints;
                    }
                    else if (info.t3got)
                    {
                        return;
                    }

                    info.currentPoints += add;
                }
            }
        }
        if (updateNow)
        {
            UploadStat(statistic);
        }
    }

    /// <summary>
    /// Sets the testXP statistic straight to tier, with no tier cap and no CustomMenu check, and
    /// uploads by default.
    /// </summary>
    internal void SetTutorialAchievement(int tier, bool updateNow = true)
    {
        if (dataAsset.achievements.Count > 0)
        {
            AchievementInfo info = dataAsset.achievements.Find(a => a.statisticName == StatName.testXP);

            if (info != null)
            {
                info.currentPoints = tier;
                
                if (updateNow)
                {
                    UploadStat(StatName.testXP);
                }
            }
        }
    }

    /// <summary>
    /// Update one statistic to cloud
    /// </summary>
    public void UploadStat(StatName statistic)
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            // An empty string means no achievement uses the statistic; StatName.none with a
            // matching achievement yields "{}", which is still sent.
            string json = UpdateStatString(statistic);

            //skip empty strings
            if (json == string.Empty)
            {
                return;
            }

            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest()
                {
                    FunctionName = "UpdatePlayerStatsByDict",
                    FunctionParameter = json,
                    GeneratePlayStreamEvent = true
                }, OnExecuteCloudFinished, OnErrorShared);
        }
    }

    /// <summary>
    /// Make a JSON object to transfer through a cloud script
    /// </summary>
    private string UpdateStatString(StatName statistic)
    {
        Dictionary<string, int> updates = new Dictionary<string, int>();
        // Only the first achievement with this statistic is read, as in UpdateAllStatsString.
        AchievementInfo info = dataAsset.achievements.Find(a => a.statisticName == statistic);
        if (info == null)
        {
            MonoDebug.LogError($"no achievement for statistic {statistic} found", true);
            return string.Empty;
        }
        //skip empty statistics
        if (statistic != StatName.none)
        {
            //avoid duplicate entries
            if (!updates.ContainsKey(statistic.ToString()))
            {
                updates.Add(statistic.ToString(), info.currentPoints);
            }
        }

        return JsonConvert.SerializeObject(updates);
    }

    public void SetUserAchievementData()
    {
        // Tier flags and custom counts are recomputed even when offline, so local state changes
        // whether or not the save happens.
        UpdateAchievementStatus();

        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            var achievements = new List<AchievementStatus>();

            // Each achievement is stored by its index with the got, claimed and watch flags of all
            // three tiers.
            foreach (AchievementInfo info in dataAsset.achievements)
            {
                AchievementStatus achievementData = new AchievementStatus();
                achievementData.achievementIndex = info.index;
                achievementData.t1got = info.t1got;
                achievementData.t1claim = info.t1claimed;
                achievementData.t2got = info.t2got;
                achievementData.t2claim = info.t2claimed;
                achievementData.t3got = info.t3got;
                achievementData.t3claim = info.t3claimed;
                achievementData.t1watch = info.t1watch;
                achievementData.t2watch = info.t2watch;
                achievementData.t3watch = info.t3watch;
                
                achievements.Add(achievementData);
            }

            var request = new UpdateUserDataRequest()
            {
                Data = new Dictionary<string, string>()
                {
                    {"AchievementStatus", JsonConvert.SerializeObject(achievements) },
                    {"CustomAchievementStatus", JsonConvert.SerializeObject(GlobalController.instance.achievements.customAchievementData) }
                }
            };

            // Both callbacks only log; a failed save is not retried here.
            PlayFabClientAPI.UpdateUserData(request,
                (UpdateUserDataResult result) =>
                {
                    MonoDebug.Log("Successfully updated user data", true);
                },
                (PlayFabError error) =>
                {
                    MonoDebug.Log("Got error setting user data", true);
                    MonoDebug.Log(error.GenerateErrorReport(), true);
                }
            );
        }
    }

    public void UpdateAchievementStatus()
    {
        // Order matters: custom counts and the login streak set currentPoints before
        // CheckAchievement reads them, and AllAchievements runs last so it counts tier-3 flags set
        // in this pass.
        StatusCustomAchievements();
        LoginAchievement();
        foreach (AchievementInfo info in dataAsset.achievements)
        {
            CheckAchievement(info);
        }
        AllAchievements();
    }

    private void CheckAchievement(AchievementInfo info)
    {
        // Non-tiered achievements only check tier 1. Each tier newly reached adds one
        // getAchievement daily statistic: with 50 points and thresholds 10, 30 and 60, tiers 1 and
        // 2 are set and two are added. This method only sets flags, never clears them.
        int gotAchievement = 0;
        if (info.currentPoints >= info.t1Pts && !info.t1got)
        {
            info.t1got = true;
            gotAchievement++;
        }
        if (info.hasTiers)
        {
            if (info.currentPoints >= info.t2Pts && !info.t2got)
            {
                info.t2got = true;
                gotAchievement++;
            }
            if (info.currentPoints >= info.t3Pts && !info.t3got)
            {
                info.t3got = true;
                gotAchievement++;
            }
        }
        for (int i = 0; i < gotAchievement; i++)
        {
            DailyQuestData.Instance.AddStatistic(DailyStatName.getAchievement, 1);
        }
    }

    private void AllAchievements()
    {
        if (dataAsset.achievements.Count > 0)
        {
            // Counts achievements whose tier 3 is reached, including the one at index 26 when it
            // qualifies.
            var tAchievement = dataAsset.achievements.FindAll(x => x.t3got == true);

            // Requires an achievement with index 26; Find returns null otherwise and the next line
            // throws.
            AchievementInfo info = dataAsset.achievements.Find(x => x.index == 26);
            info.currentPoints = tAchievement.Count;
            CheckAchievement(info);
        }
    }

    private void LoginAchievement()
    {
        System.DateTime lastLogin = GlobalController.instance.achievements.customAchievementData.loginRewardTime;

        // The span is taken before the first-login check, so with no stored time it is huge and
        // the over-two-days branch resets playLevel to 0 and records this login.
        System.TimeSpan loginTime = GlobalController.instance.achievements.thisLogin - lastLogin;
        if (lastLogin == System.DateTime.MinValue)
        {
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        }
        // A gap of 1 to 2 days extends the streak by one (30 hours is 1.25 days), under a day
        // changes nothing, and over two days resets it to 0. The stored time moves only when a
        // branch runs.
        if (loginTime.TotalDays >= 1 && loginTime.TotalDays <= 2)
        {
            IncrementLocalStat(StatName.playLevel, 1, true);
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        }
        else if (loginTime.TotalDays > 2)
        {
            UpdateLocalStat(StatName.playLevel, 0, true);
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        }
    }

    internal void StatusCustomAchievements()
    {
        AchievementInfo info = dataAsset.achievements.Find(x => x.index == 10);
        if (info != null)
        {
            // Trims the played list when it is longer than the current unclaimed tier's threshold,
            // then uses its count as the points. Example: t1Pts 5 with 8 entries calls
            // RemoveRange(4, 3), removing items 4 to 6 and leaving 5 entries.
            if (!info.t1claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t1Pts)
            {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange(info.t1Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t1Pts);
            }
            else if (info.t1claimed && !info.t2claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t2Pts)
            {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange(info.t2Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t2Pts);
            }
            else if (info.t1claimed && info.t2claimed && !info.t3claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t3Pts)
            {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange(info.t3Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t3Pts);
            }

            info.currentPoints = dataAsset.customAchievementData.levelsPlayed.Count;
        }
        // Same trimming and counting for settingsPlayed under the achievement with index 21.
        info = dataAsset.achievements.Find(x => x.index == 21);
        if (info != null)
        {
            if (!info.t1claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t1Pts)
            {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange(info.t1Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t1Pts);
            }
            else if (info.t1claimed && !info.t2claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t2Pts)
            {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange(info.t2Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t2Pts);
            }
            else if (info.t1claimed && info.t2claimed && !info.t3claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t3Pts)
            {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange(info.t3Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t3Pts);
            }

            info.currentPoints = dataAsset.customAchievementData.settingsPlayed.Count;
        }


    }

    internal void AddRank(int i)
    {
        dataAsset.rankStars += i;
        // Rank stars never drop below zero: adding -5 to 3 leaves 0.
        if (dataAsset.rankStars < 0)
        {
            dataAsset.rankStars = 0;
        }
    }

    internal int GetStatistic(StatName stat)
    {
        AchievementInfo info = dataAsset.achievements.Find(x => x.statisticName == stat);
        if (info != null)
        {
            return info.currentPoints;
        }
        // -1 marks a statistic with no achievement, distinct from 0 points.
        return -1;
    }

    /// <summary>
    /// cloud connection updated successfully
    /// </summary>
    private void OnExecuteCloudFinished(ExecuteCloudScriptResult result)
    {
        MonoDebug.Log("execute cloud success", true);
    }

    private void OnErrorShared(PlayFabError error)
    {
        MonoDebug.Log(error.GenerateErrorReport(), true);
    }
}
