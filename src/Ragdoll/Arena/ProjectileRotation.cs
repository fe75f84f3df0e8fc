/*
 * Each frame, points the object's right or up axis, chosen by axis, along its rigidbody's velocity
 * so it faces where it flies.
 */
using UnityEngine;

namespace Ragdoll.Arena
{
    public class ProjectileRotation : MonoBehaviour
    {
        public enum Axis
        {
            hor,
            vert
        }

        public Axis axis;

        public Rigidbody2D rb;

        public bool flip;

        void Update()
        {
            if (rb != null)
            {
                if (axis == Axis.hor)
                {
                    // flip points the axis against the velocity instead.
                    if (!flip)
                        transform.right = rb.velocity.normalized;
                    else
                        transform.right = -rb.velocity.normalized;
                }
                else
                {
                    if (!flip)
                        transform.up = rb.velocity.normalized;
                    else
                        transform.up = -rb.velocity.normalized;
                }
            }
        }
    }
}
