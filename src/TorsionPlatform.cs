/*
 * Turns a Rigidbody2D at a constant torsionSpeed in degrees per second, decreasing the angle for
 * negative and increasing it for positive. A coroutine calls MoveRotation once per physics step.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
class TorsionPlatform : MonoBehaviour
{
    [SerializeField] private bool isTorsion;
    enum TorsionDirection
    {
        positive,
        negative,
    }
    [SerializeField] private TorsionDirection torsionDirectionType = TorsionDirection.negative;
    [SerializeField] [Range(0.01f, 10000f)] private float torsionSpeed;
    Rigidbody2D rb;

    private void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        StartCoroutine(Torsion());
    }

    IEnumerator Torsion()
    {
        // isTorsion is checked every step, so clearing it ends the loop; Start is the only place
        // the loop begins.
        while (isTorsion)
        {
            rb.MoveRotation(QTorsion());
            yield return new WaitForFixedUpdate();
        }
    }

    float QTorsion()
    {
        if (torsionDirectionType == TorsionDirection.negative)
        {
            // For example, torsionSpeed 90 with a 0.02 s step lowers the rotation by 1.8 degrees
            // per step.
            return rb.rotation - torsionSpeed * Time.fixedDeltaTime;
        }
        return rb.rotation + torsionSpeed * Time.fixedDeltaTime;
    }
}
