/*
 * Keeps the bomb frozen with Bomb disabled for delay seconds, then clears all constraints and
 * enables Bomb; Enable is invoked by name.
 */
using UnityEngine;

public class TutorBomb : MonoBehaviour
{
    public float delay;

    Rigidbody2D rb;
    Bomb bomb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        bomb = GetComponent<Bomb>();
        bomb.enabled = false;

        rb.constraints = RigidbodyConstraints2D.FreezeAll;

        Invoke("Enable", delay);
    }

    void Enable()
    {
        rb.constraints = RigidbodyConstraints2D.None;

        bomb.enabled = true;
    }
}
