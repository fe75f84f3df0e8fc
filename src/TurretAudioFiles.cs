/*
 * Holds the turret clips for one weapon type: the firing sound and the wall, obstacle and body hit
 * sounds.
 */
using UnityEngine;

[System.Serializable]
public class TurretAudioFiles 
{
    public WeaponType type;
    public AudioClip shootAudio;
    public AudioClip wallImpactAudio;
    public AudioClip obstacleImpactAudio;
    public AudioClip bodyImpactAudio;
}
