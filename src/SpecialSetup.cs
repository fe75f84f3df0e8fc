/*
 * Tuning of the heroes' special abilities, held in LevelSettings.specials. Times are in seconds;
 * the GameObjects are pooled effect and shield prefabs.
 */
using UnityEngine;

/// <summary>
/// Serializable, so Unity stores these values inside the asset that holds them and shows them in
/// the inspector.
/// </summary>
[System.Serializable]
public class SpecialSetup
{
    /// <summary>
    /// Each Header only starts an inspector group for one hero's fields and has no effect at
    /// runtime.
    /// </summary>
    [Header("Harley Queen")]
    public float raycastLength;
    public float harleyHitCooldown;
    public float hammerLiveTime;
    public GameObject harleyHit;
    public GameObject harleyGround;

    [Header("Deadpool")]
    public float healDeltaTime;
    public float hpToHeal;

    [Header("Wonder Woman")]
    public int hitsToBlock;
    public GameObject wwShield;

    [Header("Witcher")]
    public float witcherShieldTime;
    public float witcherHealthBonus;
    public GameObject witcherShieldPrefab;

    [Header("Aquaman")]
    [Tooltip("Percent of the damage the shield takes")]
    public float shieldAbsorb;
    public float shieldHealth;
    public float healthToEnable;
    public GameObject shieldHit;
    public GameObject shield;

    [Header("Rick")]
    public float rickMoveTime;
    public int cyclesToCheck;
    public GameObject teleport;
    public GameObject portalExpl;

    [Header("Poison Ivy")]
    public float timeEnabled;
    public float rate;
    public float damage;
}
