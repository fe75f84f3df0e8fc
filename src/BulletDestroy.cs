/*
 * Hides or deactivates a pooled projectile instead of destroying it. ObjectControl runs on any hit
 * that is not on the shield layer, or when the renderer leaves every camera. It then either
 * deactivates at once, or hides and freezes the object and deactivates it after a delay so its
 * trails can fade. Lifetime types also get a timed deactivation when enabled. OnEnable undoes
 * every hiding step, so a reused object starts visible, collidable and unfrozen.
 */
using System.Collections;
using UnityEngine;

public class BulletDestroy : MonoBehaviour
{
    // object types of destroy: simple objectdisable, disable with delay or disable after life time
    public enum disableType { objectDisable, withDelay, lifeTime, lifeTimeAndCollision }
    public disableType type;        // disable type
    public float delay;             // delay for object with type: withDelay
    public float lifeTime;          // if disable type is lifetime
    Collider2D col;                 // link to collider
    TrailRenderer[] tr;             // link to all trailrenderers
    SpriteRenderer spr;             // link to sprite renderer
    Rigidbody2D rb;                 // link to rigidbody
    SpriteAnimation sprAnim;        // link to sprite animation
    CollisionEffectsController colCon;
    /// <summary>
    /// Extra seconds taken from CollisionEffectsController.lifeTimeMod. The value is read only in
    /// Awake, so later changes to lifeTimeMod do not reach the timer.
    /// </summary>
    float lifeMod = 0f;

    private void Awake()
    {
        colCon = GetComponent<CollisionEffectsController>();
        
        if (colCon != null)
            lifeMod = colCon.lifeTimeMod;
        
        col = GetComponent<Collider2D>();               // refresh all links
        tr = GetComponentsInChildren<TrailRenderer>();
        spr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        sprAnim = GetComponent<SpriteAnimation>();
    }

    private void OnEnable()
    {
        // Clears timers left from the object's previous use, so an old pending disable cannot
        // deactivate the new shot early.
        StopAllCoroutines();                            // reset coroutine and invoke just for sure ))
        CancelInvoke();

        if (sprAnim != null) sprAnim.enabled = true;    // enable sprite animation (if we have)

        // spr, col and rb are used without null checks, so the object needs a SpriteRenderer, a
        // Collider2D and a Rigidbody2D.
        spr.enabled = true;                             // enable sprite renderer and collider
        col.enabled = true;

        // Clearing the trails stops a reused bullet from drawing a streak from its last position
        // to its new spawn point.
        for (int i = 0; i < tr.Length; i++)             // remove all trailrenderer points
            tr[i].Clear();

        rb.constraints = RigidbodyConstraints2D.None;

        // For example, a lifeTime of 3 and a lifeMod of 0.5 deactivate the bullet 3.5 seconds
        // after it is enabled.
        if (type == disableType.lifeTime || type == disableType.lifeTimeAndCollision)       // if this is bullet with lifetime - open the invoke for disable
            Invoke(nameof(DisableObject), lifeTime + lifeMod);             // with lifetime

        // if this object is bullet - it has lifetime parameter that means it will disable after this time
        // and if it is bullet with delay - it just disable sprite and collider, freeze rigidbody instead of real disable
        // a plan is not to disable this object at all but hide and wait until its trail will fade (it was destroyed with delay)
    }

    private void OnBecameInvisible()
    {
        ObjectControl();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Hits on the shield layer leave the bullet as it is.
        if (other.gameObject.layer == GlobalController.instance.gameSettings.layerMask.shieldLayer)
            return;

        ObjectControl();
    }

    /// <summary>
    /// Control disable type main method
    /// object disable - disable object, bullet with delay - disable all and freeze rigidbody for making disable with delay time
    /// </summary>
    internal void ObjectControl()
    {
        // For the lifeTime type neither branch matches, so such bullets ignore hits and leaving
        // view and vanish only when their timer fires.
        if (type == disableType.objectDisable || type == disableType.lifeTimeAndCollision)
            DisableObject();
      else if (type == disableType.withDelay)
        {
            spr.enabled = false;
            col.enabled = false;
            // Freezing keeps the hidden bullet from drifting while its trails fade.
            rb.constraints = RigidbodyConstraints2D.FreezeAll;

            if (sprAnim != null)       // disable sprite animation
                sprAnim.enabled = false;

            Invoke(nameof(DisableObject), delay);
        }
    }

    /// <summary>
    /// Disable this object
    /// </summary>
    private void DisableObject()
    {
        gameObject.SetActive(false);
    }

    internal void ObjectControlDelay()
    {
        StartCoroutine(_ObjectControl());
    }

    IEnumerator _ObjectControl()
    {
        // Waits until the current frame has finished rendering before hiding or deactivating the
        // object.
        yield return new WaitForEndOfFrame();
        ObjectControl();
    }
}
