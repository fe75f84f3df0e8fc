/*
 * Shield that absorbs hitsToDisable hits and then turns off its collider and particles. The
 * counter and flags reset each time the shield is enabled. The first collision that is not a
 * non-lifetime bullet is ignored without being counted.
 */
using Photon.Pun;
using Ragdoll.Upgrades;
using UnityEngine;

public class WonderShield : MonoBehaviour
{
    public int hitsToDisable;
    int hitCounter;

    ParticleSystem ps;
    internal Collider2D col;

    private void Awake()
    {
        ps = GetComponentInChildren<ParticleSystem>();
        col = GetComponent<Collider2D>();
    }

    bool nextReturn;
    bool returned;
    void OnEnable()
    {
        nextReturn = false;
        returned = false;
        ps.Play();
        col.enabled = true;
        hitCounter = 0;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        var bullet = other.gameObject.GetComponent<BulletDestroy>();
        // Anything without a BulletDestroy, or a bullet of type lifeTime, marks the hit as one
        // that may be skipped.
        if (bullet != null && bullet.type != BulletDestroy.disableType.lifeTime)
        {
            nextReturn = false;
        }
        else
        {
            nextReturn = true;
        }
        // Only the first such hit after each enable is skipped. For example, with hitsToDisable 3,
        // a wall touch followed by three bullets disables the shield on the third bullet.
        if (nextReturn && !returned)
        {
            returned = true;
            return;
        }

        hitCounter++;

        // With hitsToDisable at 0 or below, the first counted hit disables the shield.
        if (hitCounter >= hitsToDisable)
        {
            DisableShield();
        }
    }

    internal void DisableShield()
    {
        col.enabled = false;
        ps.Stop();
    }
}
