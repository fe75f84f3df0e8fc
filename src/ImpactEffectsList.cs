/*
 * Hit settings asset holding damage and death force. It has an effect prefab for walls, bodies and
 * obstacles, each with flags to rotate and parent it, plus enum fields kept under the audio
 * header.
 */
using UnityEngine;

[CreateAssetMenu]
public class ImpactEffectsList : ScriptableObject
{
    public float damage;
    public float deathForce;
    [Space]
    public GameObject wallImpact;
    public bool wallImpactRotate = true;
    public bool makeWallChild;
    [Space]
    public GameObject bodyImpact;
    public bool bodyImpactRotate = true;
    public bool makeBodyChild;
    public bool flipBodyImpactEffect;
    [Space]
    public GameObject obstacleImpact;
    public bool obstacleImpactRotate = true;
    public bool makeObstacleChild;
    [Header("For Audio")]
    public bool playAudio = true;
    public DamagebleType damagebleType;
    public WeaponType type;
    public TrapsType trapsType;
}
