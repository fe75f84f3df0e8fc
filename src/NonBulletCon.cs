/*
 * Collision controller for non-bullet hazards. Every collision pushes the other rigidbody away
 * from the contact point, and the hit also deals damage when canDamage is set. Offline, or without
 * a PhotonView, the push is applied directly. Online, only the master sends an RPC so every client
 * applies the same impulse.
 */
using Photon.Pun;
using UnityEngine;

public class NonBulletCon : CollisionEffectsController
{
    public float nonBulletImpactForce;

    public override void EnableVirtual()
    {
        noTarget = true;
    }

    public override void CollisionVirtual(Collision2D other)
    {
        ApplyNonBulletForce(other);

        if (canDamage)
        {
            ApplyDamage(other);
        }

        // A cooldown of zero or less turns damage back on after every collision.
        if (damageCooldown <= 0)
        {
            canDamage = true;
        }
    }

    void ApplyNonBulletForce(Collision2D other)
    {
        if (effectsList.damagebleType == DamagebleType.Traps && effectsList.trapsType == TrapsType.Saw)
        {
            AudioManager.instance?.PlayOneShotShootMixer(trapAudioData.damageClip);
        }

        if (!PhotonNetwork.IsConnected || photonView == null)
        {
            if (other.rigidbody != null)
            {
                // The impulse runs along the reversed contact normal, jittered by a random offset
                // up to half a unit long so repeated hits don't push identically.
                other.rigidbody.AddForceAtPosition(-(other.GetContact(0).normal + Random.insideUnitCircle / 2) * nonBulletImpactForce,
                 other.GetContact(0).point, ForceMode2D.Impulse);
            }
        }
        else
        {
            var targetPhotonView = PhotonView.Get(other.gameObject);

            if (PhotonNetwork.IsMasterClient && targetPhotonView != null && photonView != null)
            {
                // The random jitter is rolled once on the master and sent, so all clients push in
                // the same direction.
                photonView.RPC(nameof(NonBulletForceNetwork), RpcTarget.All,
                    targetPhotonView.ViewID, other.GetContact(0).normal + Random.insideUnitCircle / 2, other.GetContact(0).point);
            }
        }
    }

    [PunRPC]
    void NonBulletForceNetwork(int id, Vector2 normal, Vector2 point)
    {
        // View ids that no longer resolve to an object are ignored.
        if (PhotonView.Find(id) != null)
        {
            var rb = PhotonView.Find(id).GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.AddForceAtPosition(-normal * nonBulletImpactForce, point, ForceMode2D.Impulse);
            }
        }
    }
}
