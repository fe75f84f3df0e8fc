using System;
using System.Collections.Generic;

/// <summary>
/// What the custom achievements count (saved as the user data "CustomAchievementStatus"): the last
/// day the login achievement counted, and the levels and level settings played.
/// </summary>
[Serializable]
public class CustomAchievementData
{
    public DateTime loginRewardTime;

    public List<int> levelsPlayed = new List<int>();

    public List<LevelSetting> settingsPlayed = new List<LevelSetting>();
}
