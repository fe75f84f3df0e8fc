/*
 * Enables a trigger collider once the tracked health reaches zero; an enemy body staying in it for
 * fixedTimeToSkip seconds stops TrampTutor's coroutines, resets time scale and broadcasts
 * "winPanel" once.
 */
using UnityEngine;

public class SkipTrigger : MonoBehaviour
{
    [SerializeField] private Ragdoll.HealthSystem.Health health;
    public BoxCollider2D colToEnable;
    public float fixedTimeToSkip;
    private float time;
    private bool skip;

    private void Start()
    {
        colToEnable.enabled = false;
    }

    private void Update()
    {
        // With no health assigned, the null comparison is false and the collider stays off.
        if (health?.health <= 0 && !colToEnable.enabled)
            colToEnable.enabled = true;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("enemyBody"))
        {
            // Time accumulates across separate stays and is never reset.
            time += Time.fixedDeltaTime;
            if (time >= fixedTimeToSkip && !skip)
            {
                skip = true;
                FindObjectOfType<TrampTutor>()?.StopAllCoroutines();
                Time.timeScale = 1;
                Time.fixedDeltaTime = 0.02F;
                Messenger<bool>.Broadcast("winPanel", false);
            }
        }
    }
}
