/*
 * Shows a shield effect on its parent object for a set time. OnEnable deactivates the shield if it
 * has no parent; otherwise it resets the rotation and the end effect. ActivateShield counts
 * workTime down in fixed steps and then runs PlayEnd and the caller's callback. End hides the main
 * and hit effects, plays the end effect for its duration, restores them, detaches and deactivates.
 * The end field lets PlayEnd start only one End at a time, and ShieldAbort stops the coroutines
 * and restores the effects.
 */
using System.Collections;
using UnityEngine;
#pragma warning disable // disable all warnings
namespace Ragdoll.Shields
{
    class BasicShield : MonoBehaviour
    {
        GameObject parent;
        [SerializeField] GameObject mainEffect;
        [SerializeField] ParticleSystem hitEffect;
        [SerializeField] ParticleSystem endEffect;
        [SerializeField] ParticleSystem glowMain;
        Coroutine end;

        private void OnEnable()
        {
            if (gameObject.transform.parent != null)
            {
                parent = gameObject.transform.parent.gameObject;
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
            // Clearing end lets the next activation run End again after a disable cut one short.
            end = null;
        }
        internal void PlayHit()
        {
            GGManager.Log("BasicShield PlayHit");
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
            // Aborting neither detaches nor deactivates the shield.
            StopAllCoroutines();
            end = null;
            mainEffect.gameObject.SetActive(true);
            hitEffect.gameObject.SetActive(true);
            callback();
        }

        internal void ActivateShield(float workTime, System.Action endCallback)
        {
            StartCoroutine(Work(workTime, endCallback));
        }
        IEnumerator Work(float workTime, System.Action endCallback)
        {
            float i = workTime;
            while (true)
            {
                yield return new WaitForFixedUpdate();
                // Example: a workTime of 1 with a fixedDeltaTime of 0.02 ends after about 50
                // physics steps; a workTime of 0 or less ends after the first step.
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
            hitEffect.gameObject.SetActive(false);
            mainEffect.gameObject.SetActive(false);

            endEffect.gameObject.SetActive(true);
            endEffect.Play();
            yield return new WaitForSeconds(endEffect.main.duration);
            mainEffect.gameObject.SetActive(true);
            hitEffect.gameObject.SetActive(true);
            // Detaching before deactivation lets the object take a new parent on its next use.
            gameObject.transform.parent = null;
            gameObject.SetActive(false);
        }
    }
}
