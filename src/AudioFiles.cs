/*
 * Holds every sound clip the game plays in one editor-created asset, grouped by header into
 * background, character, interface, roulette, game-over, object and weapon sounds. Callers look up
 * gun, turret and trap sound sets by their enum, and a background theme by scene name. Each lookup
 * returns the first matching entry, or null when nothing matches.
 */
using System;
using UnityEngine;


[CreateAssetMenu]
public class AudioFiles : ScriptableObject
{
    [Header("BackGround Audio")]
    public AudioClip endSiren;
    public float sirenDrumsDelay;
    public AudioClip endDrums;
    public AudioClip winAudio;
    public AudioClip loseAudio;
    public AudioClip loadSceneBG;
    public BgAudio[] bgAudio;

    [Header("Character Audio")]
    public AudioClip shieldPickUp;
    public AudioClip firstAidPickUp;
    public AudioClip jumpAudio;
    public AudioClip deathAudio;
    public AudioClip damageAudio;

    [Header("UI audio")]
    public AudioClip addRewardForQuest;
    public AudioClip addRewardForAchievement;
    public AudioClip homeButton;
    public AudioClip fightButton;
    public AudioClip waitCharacters;
    public AudioClip selectSound;
    public AudioClip buttonMenuAndSettingsClick;
    public AudioClip scrolling;
    public AudioClip turnSoundOn;
    public AudioClip turnSoundOff;
    public AudioClip slidePlane;
    public AudioClip backButton;
    public AudioClip click;
    public AudioClip addEnergy;
    public AudioClip addCoins;
    public AudioClip addSouls;
    public AudioClip removeCoins;
    public AudioClip removeSouls;
    public AudioClip notEnoughtCoins;
    public AudioClip notEnoughSouls;
    public AudioClip startTimerSecond;
    public AudioClip startTimerEnd;
    public AudioClip achievementAudio;
    public AudioClip startGameClick;

    [Header("Roulette")]
    public AudioClip rouletteCellAudio;
    public AudioClip roulettePrizeAudio;

    [Header("Game Over")]
    public AudioClip flawless;
    public AudioClip gameOverChestOpenWin;
    public AudioClip gameOverChestOpenLose;

    [Header("Objects Audio")]
    public AudioClip barrelExplosion;
    public AudioClip trampolineAudio;
    public AudioClip objectDestroy;
    public AudioClip otherObjectDestroy;
    public AudioClip activateTurret;

    [Header("Gun Audio")]
    public AudioClip firstBlood;
    public AudioClip punchAudio;
    public AudioClip[] punches;
    public AudioClip takeGunAudio;
    public AudioClip shellAudio;
    public AudioClip laserOverload;
    public AudioClip acidPoolAudio;
    public GunAudioFiles[] gunAudioList;
    public TurretAudioFiles[] turretAudioList;
    public TrapAudioFiles[] trapAudioList;

    /// <summary>
    /// Scans gunAudioList in order and returns the first entry whose type matches. If one weapon
    /// has duplicate entries, the later ones are never returned.
    /// </summary>
    public GunAudioFiles GetAudioByEnum(WeaponType type)
    {
        foreach (var tmp in gunAudioList)
        {
            if (type == tmp.type)
                return tmp;
        }
        return null;
    }

    /// <summary>
    /// Array.Find keeps the same first-match rule and returns null on no match. It throws if
    /// trapAudioList itself is null.
    /// </summary>
    public TrapAudioFiles GetTrapAudioByEnum(TrapsType type) => Array.Find(trapAudioList, element => element.type == type);

    /// <summary>
    /// Turret sets are keyed by WeaponType, the same enum as guns, so one weapon can have both a
    /// gun set and a turret set.
    /// </summary>
    public TurretAudioFiles GetTurretAudioByEnum(WeaponType type) => Array.Find(turretAudioList, element => element.type == type);

    /// <summary>
    /// Matching is by prefix. A scene named "Desert_02" picks the first entry whose prefix is
    /// "Desert". When prefixes overlap, list order decides, so a shorter prefix listed earlier
    /// wins.
    /// </summary>
    public AudioClip GetBgTheme(string name)
    {
        foreach (var b  in bgAudio)
        {
            if (name.StartsWith(b.sceneNameStartsWith))
                return b.bgTheme;
        }
        return null;
    }
}
