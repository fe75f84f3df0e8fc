/*
 * Spins this object about its Z axis at rotSpeed degrees per second, stepped in FixedUpdate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rotSpeed;

    private void FixedUpdate()
    {
        transform.Rotate(0, 0, rotSpeed * Time.fixedDeltaTime);
    }
}
