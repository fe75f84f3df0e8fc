using UnityEngine;

/// <summary>
/// Art of the results screen for a win or a loss: background, platform, header and the aura
/// effect spawned behind the hero.
/// </summary>
[System.Serializable]
public class UISetup
{
    public Sprite BG;
    public Sprite platform;
    public Sprite header;
    public GameObject aura;
}
