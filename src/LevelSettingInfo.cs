using UnityEngine;

/// <summary>
/// Placed once in every level: the setting (asia, space, city, fantasy) the level belongs to.
/// </summary>
public class LevelSettingInfo : MonoBehaviour
{
    public LevelSetting levelSetting;
}
