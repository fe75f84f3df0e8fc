/*
 * Runs a thrown hammer. When enabled, it hides the owner's gun sprites and any gun particles whose
 * name does not start with GlowGun. After hitDelay it pushes itself toward target, and it switches
 * itself off once the configured hammer lifetime ends. On its first collision it spawns a pooled
 * impact effect, picked by whether the hit object is on a body layer, stops the push and turns off
 * 0.1 s later. OnDisable brings back the gun visuals, resets its local pose, and cancels every
 * pending invoke and coroutine so the next throw starts clean.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Оружие Харли Квин
/// </summary>
public class HarleyHammer : MonoBehaviour {
    public Rigidbody2D rb;
    public GunPosition gp;
    public Transform forcePoint;
    public float force;
    public float rotationSpeed;
    public float hitDelay;
    public float timeToAddForce;

    private SpriteRenderer[] gunSprite;
    private ParticleSystem[] particles;
    internal Vector2 target;
    private Collider2D col;
    private GameObject hitEffect;

    private Vector2 startPos;

    private void Awake() {
        col = GetComponent<Collider2D>();
        startPos = transform.localPosition;
        // The shooter comes from gp.player or gp.bot depending on gp.type, so hits are credited to
        // the unit that owns this gun position.
        if (gp.type == CharacterType.Player)
            GetComponent<CollisionEffectsController>().shootedUnit = gp.player.current;
        else
            GetComponent<CollisionEffectsController>().shootedUnit = gp.bot.current;
    }

    private void OnEnable() {
        hitEffect = null;
        col.enabled = true;
        // Takes the layer of the gun-position object, so the hammer collides like its owner does.
        SetLayer();
        if (gp.gunRB != null) {
            gunSprite = gp.gunRB.GetComponentsInChildren<SpriteRenderer>();
            particles = gp.gunRB.GetComponentsInChildren<ParticleSystem>();
        }
        
        if(gunSprite != null)
            foreach (var item in gunSprite) {
                item.enabled = false;
            }
        if(particles != null)
            foreach (var item in particles) {
                if(!item.gameObject.name.StartsWith("GlowGun"))
                    item.gameObject.SetActive(false);
            }
        // Both timers are cancelled by CancelInvoke in OnDisable, so an early disable leaves no
        // call pending.
        Invoke("AddForce", hitDelay);
        Invoke("Disable", GlobalController.instance.gameSettings.specials.hammerLiveTime);
    }

    private void OnDisable() {
        if (gunSprite != null)
            foreach (var item in gunSprite) {
                item.enabled = true;
            }
        if (particles != null)
            foreach (var item in particles) {
                if (!item.gameObject.name.StartsWith("GlowGun"))
                    item.gameObject.SetActive(true);
            }
        // Clearing these makes the next OnEnable fetch them again from the current gp.gunRB. If
        // gunRB is null, nothing is hidden or restored.
        gunSprite = null;
        particles = null;

        // Integer Range gives a whole-degree tilt from -15 to 14.
        transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-15, 15));
        transform.localPosition = startPos;
        StopAllCoroutines();
        CancelInvoke();
    }

    private void SetLayer() {
        gameObject.layer = gp.gameObject.layer;
    }

    private void AddForce() {
        StartCoroutine(AddForceOverTime());
    }

    IEnumerator AddForceOverTime() {
        float percent = 0;
        while (percent < 1) {
            // percent grows by deltaTime/timeToAddForce each frame. With timeToAddForce 0.5 at 60
            // fps, that is about 0.033 per frame, so about 30 impulses ramp from roughly 3% of
            // force up to full force. The direction is worked out again each frame from forcePoint
            // to target.
            percent += Time.deltaTime / timeToAddForce;
            rb.AddForceAtPosition((target - (Vector2)forcePoint.position).normalized * force * percent, (Vector2)forcePoint.position, ForceMode2D.Impulse);
            yield return null;
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // The collider goes off at first contact, so later contacts during the same throw do not
        // fire.
        col.enabled = false;
        if (hitEffect == null) {
            // Mask OR'd with the layer bit equals the mask only when that bit is already set,
            // meaning the hit object is on a body layer.
            if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer))) {
                hitEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.harleyHit);
                hitEffect.transform.position = other.GetContact(0).point;
                hitEffect.SetActive(true);
            }
            else {
                hitEffect = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.specials.harleyGround);
                hitEffect.transform.position = other.GetContact(0).point;
                hitEffect.SetActive(true);
            }
            // hitEffect being set keeps this block to one run per enable. OnEnable resets it to
            // null.
            Invoke("Disable", 0.1f);
            StopAllCoroutines();

            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }
    }

    private void Disable() {
        gameObject.SetActive(false);
    }
}
