/*
 * Pairs a trap type with the clip played when that trap deals damage.
 */
using UnityEngine;

[System.Serializable]
public class TrapAudioFiles
{
    public TrapsType type;
    public AudioClip damageClip;
}
