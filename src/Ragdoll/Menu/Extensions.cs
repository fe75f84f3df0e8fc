/*
 * Holds helpers for the menu. Activate and Deactivate change a GameObject's active state only when
 * it differs. Hider sets a local scale after a delay, using a coroutine hosted on a NullComponent
 * it adds. IsAnimationPlaying compares an Animator layer's normalized time to a threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ragdoll.Menu
{
    static class Extensions
    {
        internal static void  Activate(this GameObject gameObject)
        {
            if (gameObject != null)
            {
                // The check uses activeInHierarchy, so an object under an inactive parent still
                // gets SetActive(true) called on it.
                if (!gameObject.activeInHierarchy)
                    gameObject.SetActive(true);
            }
        }

        internal static void Deactivate(this GameObject gameObject)
        {
            if (gameObject != null)
            {
                if (gameObject.activeInHierarchy)
                    gameObject.SetActive(false);
            }
        }

        internal static void Hider(this GameObject go, Vector3 scaleParametr, float wait)
        {
            // The lambda ignores its argument and applies the captured scaleParametr.
            Action<Vector3> setScale = (vector) => { go.Activation(scaleParametr); };

            if (setScale != null)
                go.AddComponent<NullComponent>().StartCoroutine(InvokeAfter(setScale, scaleParametr, wait));
        }

        internal static void Activation(this GameObject go, Vector3 scaleParametr)
        {
            go.transform.localScale = scaleParametr;
        }

        internal static IEnumerator InvokeAfter(Action<Vector3> currentAction, Vector3 vector, float time)
        {
            yield return new WaitForSeconds(time);
            currentAction(vector);
            yield return null;
        }

        internal static IEnumerator InvokeAfter(Action currentAction, float time)
        {
            yield return new WaitForSeconds(time);
            currentAction();
            yield return null;
        }

        internal static bool IsAnimationPlaying(this Animator animator, int layerIndex = 0, float ComparisonValue = 1)
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);

            // normalizedTime grows past 1 as a looping state repeats. With the default threshold
            // of 1, a value of 0.4 returns true and 1.2 returns false.
            return stateInfo.normalizedTime < ComparisonValue;
        }
    }
}
