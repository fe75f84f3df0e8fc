/*
 * On contact with a body or enemyBody layer object, hides toDisable if it is active, launches the
 * ragdoll chest along forceDir and eases Time.timeScale from 1 to endTimeScale over changeTime.
 * SkipTrigger stops these coroutines when skipping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrampTutor : MonoBehaviour
{
    public Vector2 forceDir;
    public float velocity;
    public float endTimeScale;
    public float changeTime;
    public bool multipleCollision;
    public GameObject toDisable;

    private bool collided;

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (!collided && (other.gameObject.layer == LayerMask.NameToLayer("body") ||
            other.gameObject.layer == LayerMask.NameToLayer("enemyBody")))
        {
            if (toDisable != null && toDisable.activeInHierarchy)
                toDisable.SetActive(false);
            // With multipleCollision every hit relaunches and starts another ramp, and overlapping
            // ramps all write timeScale.
            if (!multipleCollision)
            {
                collided = true;
            }

            other.gameObject.GetComponentInParent<Itrampoline>().ChestRB().velocity = forceDir.normalized * velocity;
            StartCoroutine(ChangeTimeScale());
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, (Vector2) transform.position + forceDir);
    }

    private IEnumerator ChangeTimeScale()
    {
        float percent = 0;
        while (percent < 1)
        {
            percent += Time.deltaTime / changeTime;
            Time.timeScale = Mathf.Lerp(1, endTimeScale, percent);
            // Scaling the physics step with time scale keeps steps per real second constant, e.g.
            // endTimeScale 0.25 gives 0.005 s.
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }

        Time.timeScale = endTimeScale;
        Time.fixedDeltaTime = 0.02F * Time.timeScale;
    }
}
