/*
 * Homes the bullet on its target. Once it is within distance of the collision controller's target,
 * each physics step pushes it toward the target while capping its speed at the speed it had on
 * first entering range.
 */
using UnityEngine;

public class DragonGunBullet : MonoBehaviour
{
    public float force;
    public float distance;

    private CollisionEffectsController colCon;
    private Rigidbody2D rb;
    private float startMagn;

    private void Awake()
    {
        colCon = GetComponent<CollisionEffectsController>();
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (colCon.targetTransform != null)
        {
            if (Vector2.Distance(transform.position, colCon.targetTransform.position) < distance)
            {
                // A startMagn of 0 marks the entry speed as not yet recorded.
                if (startMagn == 0)
                {
                    startMagn = rb.velocity.magnitude;
                }

                Vector2 dir = colCon.targetTransform.position - transform.position;
                rb.AddForce(dir.normalized * force);

                // The clamp lets the force bend the path but never raise the speed. A bullet
                // entering at 10 units/s stays at or below 10.
                if (rb.velocity.magnitude > startMagn)
                {
                    rb.velocity = rb.velocity.normalized * startMagn;
                }
            }
        }
    }
}
