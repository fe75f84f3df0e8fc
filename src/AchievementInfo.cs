/*
 * Serializable data for one achievement: three tier point thresholds, the coin and soul prize for
 * each tier, status flags, and the sprites shown for it. AchievementStatus holds a similar set of
 * flags under an achievement index.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementInfo
{
    public string nameToDisplay;

    public int index;

    public StatName statisticName;

    public int currentPoints;

    public string description;

    /// <summary>
    /// Left out of Newtonsoft JSON, like the sprites, so that only points, prizes and flags are
    /// written.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore] internal bool hasTiers = true;

    [Header("Points")]

    public int t1Pts;

    public int t2Pts;

    public int t3Pts;

    [Header("Prize")]

    public int t1souls;

    public int t1coins;

    public int t2souls;

    public int t2coins;

    public int t3souls;

    public int t3coins;

    /// <summary>
    /// got means the tier's threshold has been reached; claimed means its prize has been taken.
    /// </summary>
    [Header("Status")]

    public bool t1got;

    public bool t2got;

    public bool t3got;

    public bool t1claimed;

    public bool t2claimed;

    public bool t3claimed;

    public bool t1watch;

    public bool t2watch;

    public bool t3watch;

    [Header("Images")]

    [Newtonsoft.Json.JsonIgnore]
    public Sprite lockedImage;

    [Newtonsoft.Json.JsonIgnore]
    public Sprite tier1Image;

    [Newtonsoft.Json.JsonIgnore]
    public Sprite tier2Image;

    [Newtonsoft.Json.JsonIgnore]
    public Sprite tier3Image;


    /// <summary>
    /// Set when a tier is claimed and cleared once that tier's video bonus has been paid.
    /// </summary>
    public bool t1more;

    public bool t2more;

    public bool t3more;
}

[Serializable]
public class AchievementStatus
{
    public int achievementIndex;

    public bool t1got;

    public bool t2got;

    public bool t3got;

    public bool t1claim;

    public bool t2claim;

    public bool t3claim;

    public bool t1watch;

    public bool t2watch;

    public bool t3watch;
}
