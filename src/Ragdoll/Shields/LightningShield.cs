/*
 * A shield that strikes bodies entering its trigger. OnEnable builds a mask from the parent's
 * layer so the wearer is skipped. A qualifying collider has its Health looked up through its
 * parents. Attack turns the attack effect toward the target, plays it and pushes the target's
 * rigidbody away from the shield with force. It then applies damage, directly when offline or
 * through a TakeDamageNetwork RPC on every client otherwise. ActivateShield sets force and damage
 * before the timed Work countdown, which ends through PlayEnd and End.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
#pragma warning disable // disable all warnings
namespace Ragdoll.Shields
{
    class LightningShield : MonoBehaviour
    {
        [SerializeField] GameObject mainShield;
        [SerializeField] GameObject attackOffsetHolder;
        [SerializeField] ParticleSystem attackEffect;
        [SerializeField] ParticleSystem endEffect;
        [SerializeField] ParticleSystem hitEffect;

        float force;
        float damage;
        LayerMask mask;
        GameObject parent;
        Coroutine end;

        private void OnEnable()
        {
            // Rebuilt on every enable so the layer of a previous parent is not kept.
            mask = new LayerMask();
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
                // Example: a parent on layer 8 gives a mask value of 256, and colliders on layer 8
                // are then ignored.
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
            // Only solid colliders outside the parent's layer that have a parent transform and an
            // attached rigidbody are attacked.
            if (((mask.value & (1 << other.gameObject.layer)) == 0) &&
                    !other.isTrigger &&
                    other.transform.parent != null &&
                    other.attachedRigidbody != null)
            {
                var health = other.gameObject.GetComponentInParent<HealthSystem.Health>();
                Attack(health, other);
            }
        }
        void Attack(HealthSystem.Health target, Collider2D other)
        {
            // Colliders with no Health above them are ignored entirely, with no effect and no
            // push.
            if (target != null)
            {
                // Rotating the holder points the attack effect at the target.
                attackOffsetHolder.transform.localRotation = RotationToTarget(other);
                attackEffect.Play();
                // Direction is a unit vector, so the push strength equals force, applied with the
                // default force mode.
                other.attachedRigidbody.AddForce(Direction(other) * force);
                if (!PhotonNetwork.IsConnected)
                {
                    target.TakeDamage(damage, null, force);
                }
                else
                {
                    var photonView = target.ThisPhotonView();
                    var bodyParts = target.BodyRB();
                    // The index tells other clients which body part was hit; it is -1 when the
                    // body has no parts or the hit rigidbody is not among them.
                    var bodyRBIndex = bodyParts.Length != 0 ? System.Array.IndexOf(bodyParts, other.GetComponent<Rigidbody2D>()) : -1;
                    photonView.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, force, bodyRBIndex);
                }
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
            // Example: a target straight above gives Atan2(1, 0) = 90 degrees about the z axis.
            return Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, Vector3.forward);
        }
        internal void ShieldAbort(System.Action callback)
        {
            StopAllCoroutines();
            end = null;
            // Aborting restores the main shield that End may have hidden, then returns control
            // through the callback.
            mainShield.SetActive(true);
            callback();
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

        internal void ActivateShield(float workTime, System.Action endCallback, float _force, float _damage)
        {
            force = _force;
            damage = _damage;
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
            mainShield.SetActive(false);
            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainShield.SetActive(true);
            // The end effect is hidden again so the next OnEnable starts from the same state.
            endEffect.gameObject.SetActive(false);
            gameObject.transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
