/*
 * Trampoline that plays its Jump animation on every collision and launches what hits it. Objects
 * that are neither bodies nor bullets have their vertical speed set to nonPlayerVel. Player bodies
 * whose Itrampoline allows it get a chest velocity set along the contact normal. A bounce sound
 * plays for everything except bullets.
 */
using UnityEngine;

public class TrampAnim : MonoBehaviour
{

    Animator anim;
    public float playerVel = 200f;
    public float nonPlayerVel;
    public bool disableTrampoline;

    LayerMask bodyLayerMask;
    LayerMask bulletLayer;
    void Start()
    {
        anim = GetComponent<Animator>();
        // The layer masks are read from the global settings once, at Start.
        bodyLayerMask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        bulletLayer = GlobalController.instance.gameSettings.layerMask.bulletsLayerMask;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // The animation triggers on every contact, including bullets.
        anim.SetTrigger("Jump");

        bool isPlayer = bodyLayerMask == (bodyLayerMask | (1 << other.gameObject.layer));
        bool isBullet = bulletLayer == (bulletLayer | (1 << other.gameObject.layer));

        if (!isPlayer && !isBullet)
        {
            var vel = other.rigidbody.velocity;
            vel.y = nonPlayerVel;
            other.rigidbody.velocity = vel;
        }
        if (isPlayer && !disableTrampoline)
        {
            Itrampoline i = null;
            // Either the part that was hit or its direct parent must be tagged Player before the
            // Itrampoline is looked up.
            if (other.gameObject.CompareTag("Player") || (other.transform.parent != null && other.transform.parent.CompareTag("Player")))
            {
                i = other.gameObject.GetComponentInParent<Itrampoline>();
            }
            if (i != null && i.CanTramp())
            {
                var playerVel = i.ChestRB().velocity;
                // Example with playerVel 200: a normal of (0, -1) sets y to 200 and leaves x
                // unchanged, while a tilted normal of (0.6, -0.8) sets y to 160 and adds 120 to x.
                playerVel.y = this.playerVel * -other.contacts[0].normal.y;
                playerVel.x += this.playerVel * other.contacts[0].normal.x;
                i.ChestRB().velocity = playerVel;
                i.SetTrampoline();
            }
        }
        // Bodies and other objects both play the bounce sound; only bullets are silent.
        if (!isBullet)
        {
            AudioManager.instance.PlayOneShotEffectsMixer(AudioManager.instance.audioFiles.trampolineAudio);
        }
    }
}
