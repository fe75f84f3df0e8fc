/*
 * Runs at most one timed boost per GameObject. CountBoost first ends any running boost, destroying
 * its object and invoking its end callback. It then starts a coroutine that invokes the action
 * once per fixed step until the time is used up, and ends the boost the same way. IsBoosted
 * reports whether a countdown is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ragdoll.Boosts
{
    [DisallowMultipleComponent]
    class BoostCounter : MonoBehaviour
    {
        private Coroutine current;
        private bool isBoostExist;
        private System.Action boostEndCallbackHashed;
        private GameObject objectToDeleteHashed;

        internal void CountBoost(System.Action action, float timeInSeconds, System.Action boostEndCallback, GameObject objectToDelete = null)
        {
            // Ending the old boost first means a new pickup restarts the timer instead of
            // stacking. The old end callback runs before the new action does.
            BoostAborted();
            current = StartCoroutine(Waiter(action, timeInSeconds, boostEndCallback, objectToDelete));
        }

        private void BoostAborted()
        {
            // Cleanup only happens while a coroutine is recorded, so calling this again after a
            // boost has ended does nothing.
            if (current != null)
            {
                StopCoroutine(current);
                current = null;
                if (objectToDeleteHashed != null)
                {
                    Destroy(objectToDeleteHashed);
                }
                if (boostEndCallbackHashed != null)
                {
                    boostEndCallbackHashed.Invoke();
                }
                isBoostExist = false;
            }
        }

        private IEnumerator Waiter(System.Action action, float timeInseconds, System.Action boostEndCallback, GameObject objectToDelete = null)
        {
            isBoostExist = true;
            boostEndCallbackHashed = boostEndCallback;
            objectToDeleteHashed = objectToDelete;

            float timer = 0;
            // Because the test is <=, a zero duration still runs the action once. With a duration
            // of 1 and fixedDeltaTime 0.02, the action runs about 50 times.
            while (timer <= timeInseconds)
            {
                action?.Invoke();
                yield return new WaitForFixedUpdate();
                timer += Time.fixedDeltaTime;
            }

            // At this point current is still set, so BoostAborted performs the full cleanup.
            yield return new WaitForFixedUpdate();
            BoostAborted();
        }

        internal bool IsBoosted()
        {
            return isBoostExist;
        }
    }
}
