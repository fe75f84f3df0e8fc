using UnityEngine;

/// <summary>
/// This class represents Scene name and its background music
/// </summary>
[System.Serializable]
public class BgAudio
{
    public string sceneNameStartsWith;
    public AudioClip bgTheme;
}
