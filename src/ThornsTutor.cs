/*
 * On the first contact with a body or enemyBody layer object, sets the ragdoll chest's velocity to
 * forceDir scaled to length velocity and spawns a pooled blood effect at the contact point,
 * parented to the hit object.
 */
using UnityEngine;

public class ThornsTutor : MonoBehaviour
{
    public GameObject blood;
    public Vector2 forceDir;
    public float velocity;

    private GameObject effect;
    private RotateTextureSheet rotTex;

    private bool collided;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (!collided && (other.gameObject.layer == LayerMask.NameToLayer("body") ||
            other.gameObject.layer == LayerMask.NameToLayer("enemyBody")))
        {
            collided = true;
            // forceDir is normalized first, so forceDir (3,4) with velocity 10 gives (6,8).
            other.transform.GetComponentInParent<Itrampoline>().ChestRB().velocity = forceDir.normalized * velocity;
            GetEffect(blood, other, true);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, (Vector2) transform.position + forceDir);
    }

    private void GetEffect(GameObject go, Collision2D other, bool rotate)
    {
        if (go != null)
        {
            effect = ObjectPooler.instance.GetPooledObject(go);
            effect.transform.position = other.contacts[0].point;
            if (rotate)
            {
                // Turns the effect to face along the contact normal and passes the same normal to
                // RotateTextureSheet when present.
                effect.transform.forward = other.contacts[0].normal;
                rotTex = effect.GetComponent<RotateTextureSheet>();
                if (rotTex != null)
                {
                    rotTex.normal = other.contacts[0].normal;
                }
            }

            effect.transform.parent = other.transform;
            effect.SetActive(true);
        }
    }
}
