/*
 * A shield that damages bodies touching it. The parent's layer is masked out on enable. When a
 * solid root-level collider with a rigidbody enters the trigger, its Health is looked up. Attack
 * plays a hit effect aimed by the mirrored angle and applies damage with zero force, directly when
 * offline or through a TakeDamageNetwork RPC on every client otherwise. ActivateShield stores
 * damage before the Work countdown, which ends through PlayEnd and End as in the other shields.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
#pragma warning disable // disable all warnings
namespace Ragdoll.Shields
{
    class SpinesShield : MonoBehaviour
    {
        [SerializeField] ParticleSystem mainShield;
        [SerializeField] ParticleSystem hitEffect;
        [SerializeField] ParticleSystem hitCharEffect;
        [SerializeField] ParticleSystem endEffect;
        float damage;
        LayerMask mask;
        GameObject parent;
        Coroutine end;

        private void OnEnable()
        {
            // Rebuilt on every enable so a previous parent's layer is dropped.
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
            // Unlike LightningShield, this requires the collider to have no parent transform, so
            // only root-level colliders outside the parent's layer are hurt.
            if (((mask.value & (1 << other.gameObject.layer)) == 0) &&
                    !other.isTrigger && 
                    other.transform.parent == null &&
                    other.attachedRigidbody != null)
            {
                // GetComponentInParent checks the collider's own object first, so a root collider
                // finds a Health placed on itself.
                var health = other.gameObject.GetComponentInParent<HealthSystem.Health>();
                Attack(health, other);
            }
        }
        void Attack(HealthSystem.Health target, Collider2D other)
        {
            if (target != null)
            {
                PlayCharHit(other);
                if (!PhotonNetwork.IsConnected)
                {
                    // A force of 0 means the hit deals damage without knockback.
                    target.TakeDamage(damage, null, 0);
                }
                else
                {
                    var photonView = target.ThisPhotonView();
                    var bodyParts = target.BodyRB();
                    // -1 when the body has no parts or the hit rigidbody is not one of them.
                    var bodyRBIndex = bodyParts.Length != 0 ? System.Array.IndexOf(bodyParts, other.GetComponent<Rigidbody2D>()) : -1;
                    // The force is written as 0f so the RPC argument is a float, like the force
                    // sent by LightningShield.
                    photonView.RPC("TakeDamageNetwork", RpcTarget.All, damage, null, null, 0f, bodyRBIndex);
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
            return Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, Vector3.forward);
        }
        Quaternion InverseRotationToTarget(Collider2D other)
        {
            Vector3 vectorToTarget = Heading(other);
            // Using -Vector3.forward mirrors the angle: a target straight above gives +90 degrees
            // about -z, which equals -90 degrees about z.
            return Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, -Vector3.forward);
        }
        internal void PlayHit()
        {
            GGManager.Log("SpinesShield PlayHit");
            hitEffect.Play();
        }

        private void PlayCharHit(Collider2D other)
        {
            // The effect object is switched on before it is aimed and played.
            hitCharEffect.gameObject.SetActive(true);
            hitCharEffect.transform.rotation = InverseRotationToTarget(other);
            hitCharEffect.Play();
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
            // Restores the main effect that End may have hidden.
            mainShield.gameObject.SetActive(true);
            callback();
        }

        internal void ActivateShield(float workTime, System.Action endCallback, float _damage)
        {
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
                    // Starts the visual ending first, then notifies the caller.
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
            gameObject.transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
