/*
 * A shield that pushes away objects carrying a CollisionEffectsController, the component on
 * LaserTurret's pooled bullets, without dealing damage. The parent's layer is masked out on
 * enable. Each qualifying trigger entry then gets a push away from the shield centre and plays the
 * attack effect. ActivateShield stores the push force before starting the Work countdown. The end
 * sequence, the abort and the end guard work as in the other shields.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable // disable all warnings
namespace Ragdoll.Shields
{
    class MirrorShield : MonoBehaviour
    {

        [SerializeField] ParticleSystem mainShield;
        [SerializeField] ParticleSystem attackEffect;
        [SerializeField] ParticleSystem hitEffect;
        [SerializeField] ParticleSystem endEffect;

        LayerMask mask;
        GameObject parent;
        float force;
        
        Coroutine end;

        private void OnEnable()
        {
            // Rebuilt on every enable so only the current parent's layer is excluded.
            mask = new LayerMask();
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
                mask.value |= (1 << this.parent.layer);
                gameObject.transform.localRotation = Quaternion.identity;
                endEffect.gameObject.SetActive(false);
                end = null;
            }
            else
            {
                parent = null;
                gameObject.SetActive(false);
            }
        }
        private void OnDisable()
        {
            StopAllCoroutines();
            end = null;
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            // The object must be a solid collider outside the parent's layer, have a parent
            // transform and a rigidbody, and carry CollisionEffectsController on the same object.
            if (((mask.value & (1 << other.gameObject.layer)) == 0) &&
                !other.isTrigger &&
                other.transform.parent != null &&
                other.attachedRigidbody != null && 
                other.gameObject.GetComponent<CollisionEffectsController>() != null)
            {
                Attack(other);
            }
        }
        void Attack(Collider2D target)
        {
            if (target != null)
            {
                // Pushes along the unit vector from the shield's position to the target's
                // transform, so the strength equals force.
                target.attachedRigidbody.AddForce(Direction(target) * force);
                attackEffect.Play();
            }
        }
        Vector3 Heading(Collider2D other)
        {
            return other.transform.position - transform.position;
        }
        float Distance(Vector3 heading)
        {
            return heading.magnitude;
        }
        Vector3 Direction(Collider2D other)
        {
            return Heading(other) / Distance(Heading(other));
        }
        Quaternion RotationToTarget(Collider2D other)
        {
            Vector3 vectorToTarget = Heading(other);
            // Gives the heading's angle about z; for example, a target to the left at (-1, 0)
            // gives 180 degrees.
            return Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, Vector3.forward);
        }
        internal void PlayHit()
        {
            hitEffect.Play();
        }
        internal void PlayEnd()
        {
            if (end == null)
            {
                end = StartCoroutine(End());
            }
        }
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            // Restores the main effect that End may have switched off.
            mainShield.gameObject.SetActive(true);
            callback();
        }

        internal void ActivateShield(float workTime, System.Action endCallback, float _force)
        {
            force = _force;
            StartCoroutine(Work(workTime, endCallback));
        }
        IEnumerator Work(float workTime, System.Action endCallback)
        {
            float i = workTime;
            while (true)
            {
                yield return new WaitForFixedUpdate();
                i -= Time.fixedDeltaTime;
                if (i <= 0)
                {
                    PlayEnd();
                    endCallback();
                    yield break;
                }
            }
        }
        IEnumerator End()
        {
            mainShield.gameObject.SetActive(false);
            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainShield.gameObject.SetActive(true);
            endEffect.gameObject.SetActive(false);
            // Detached before deactivation so it can be attached to a new parent on reuse.
            gameObject.transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
