/*
 * Inspector pool entries: a prefab, its starting copy count, a networked flag and a growth flag;
 * general items can also be marked as effects.
 */
using Photon.Pun;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject pooledObject;
    public int pooledAmount = 5;
    public bool hasPhotonView;
    public bool willGrow = true;
    public bool isEffect;
}
[System.Serializable]
class BulletsPoolItem
{
    [SerializeField] internal CollisionEffectsController pooledBullet;
    public bool hasPhotonView;
    [SerializeField] internal int pooledAmount = 20;
    [SerializeField] internal bool willGrow = true;
}
