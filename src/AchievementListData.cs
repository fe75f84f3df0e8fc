using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements with their progress, their images, and the rank: rankStars (the PlayFab
/// statistic "level") gives the rank (from 25 down to 1 as the stars add up) and the stars inside it through the RankData table.
/// </summary>
[CreateAssetMenu(fileName = "AchievementListData", menuName = "Achievements/List")]
public class AchievementListData : ScriptableObject
{
    public List<AchievementInfo> achievements = new List<AchievementInfo>();

    public AchievementImages images;

    public RankData rankData;

    public int rankStars;

    public DateTime thisLogin;

    public CustomAchievementData customAchievementData = new CustomAchievementData();

    RankValues GetRankValues()
    {
        RankValues[] ranks = rankData.data;
        for (int i = 0; i < ranks.Length; i++)
        {
            if (rankStars >= ranks[i].minStars && rankStars <= ranks[i].maxStars)
                return ranks[i];
        }
        return rankStars < ranks[0].minStars ? ranks[0] : ranks[ranks.Length - 1];
    }

    public int GetRank()
    {
        return GetRankValues().rank;
    }

    /// <summary>
    /// The stars gained inside the current rank.
    /// </summary>
    public int GetRankStars()
    {
        RankValues rank = GetRankValues();
        return Mathf.Clamp(rankStars - rank.minStars, 0, rank.totalStars);
    }

    public Sprite GetRankSprite(int rank)
    {
        return Array.Find(rankData.data, x => x.rank == rank).img;
    }
}
