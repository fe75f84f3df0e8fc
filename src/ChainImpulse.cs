/*
 * Applies a one-time impulse of force to its Rigidbody2D on Start, at forcePoint or at the object
 * itself when unset, and draws that force as a gizmo line.
 */
using Ragdoll;
using UnityEngine;

public class ChainImpulse : MonoBehaviour {

	public Vector2 force;

	public Transform forcePoint;
	private Rigidbody2D rb;

	void Start ()
	{
		if (forcePoint == null)
		{
			forcePoint = transform;
		}
        rb = GetComponent<Rigidbody2D>();
		rb.AddForceAtPosition(force, forcePoint.position, ForceMode2D.Impulse);
	}

    void OnDrawGizmosSelected()
    {
        if (forcePoint == null)
        {
            forcePoint = transform;
        }

        Gizmos.DrawLine(forcePoint.position, transform.position + (Vector3)force);
    }
}
