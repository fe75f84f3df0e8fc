/*
 * A project asset that holds, for each achievement index, a locked sprite and one sprite for each
 * of three tiers.
 */
using UnityEngine;

[System.Serializable]
public class ImageData
{
    public int index;

    public Sprite lockedImage;

    public Sprite tier1Image;

    public Sprite tier2Image;

    public Sprite tier3Image;
}

[CreateAssetMenu(fileName = "AchievementImages", menuName = "Achievements/Images")]
public class AchievementImages : ScriptableObject
{
    public ImageData[] data;
}
