/*
 * Per-weapon firing settings asset. It holds spread and aim length, and whether shooting pauses
 * for cooldownTime after shotsToCooldown shots. It also holds the projectile, its type, speed,
 * rate, burst count and shell prefab.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class GunObject : ScriptableObject
{
    public enum type { noCooldown, hasCooldown }
    public enum btype { bullet, line }
    public float halfSpreadAngle;
    public float aimLength;
    [Header("Weapon Type Setup")]
    public WeaponType weaponType;
    [Header("Shoot type setup")]
    public type shootType;
    public int shotsToCooldown;
    public float cooldownTime;
    public float shootDelayTime;

    [Header("Bullet setup")]
    public CollisionEffectsController bullet;
    public btype bulletType;
    public float bulletSpeed;
    public float fireRate;
    public int burstAmount = 1;
    public float lineForce;
    public GameObject shellPrefab;
}
