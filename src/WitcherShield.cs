/*
 * Timed shield. On enable it plays its particles, turns its collider on and schedules
 * DisableShield after the witcherShieldTime setting. Each collision replays hitPS, and for a
 * BulletDestroy it also calls ObjectControlDelay.
 */
using Photon.Pun;
using Ragdoll.Upgrades;
using UnityEngine;

public class WitcherShield : MonoBehaviour
{
    public ParticleSystem hitPS;
    ParticleSystem ps;
    internal Collider2D col;

    private void Awake()
    {
        ps = GetComponentInChildren<ParticleSystem>();
        col = GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        ps.Play();
        col.enabled = true;
        Invoke(nameof(DisableShield), GlobalController.instance.gameSettings.specials.witcherShieldTime);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Stopping first makes a hit during a playing effect restart it from the beginning.
        if (hitPS.isPlaying)
        {
            hitPS.Stop();
        }
        hitPS.Play();
        // Colliders without a BulletDestroy only show the hit effect.
        var bullet = other.gameObject.GetComponent<BulletDestroy>();
        if (bullet != null)
        {
            bullet.ObjectControlDelay();
        }
    }

    internal void DisableShield()
    {
        col.enabled = false;
        ps.Stop();
    }
}
