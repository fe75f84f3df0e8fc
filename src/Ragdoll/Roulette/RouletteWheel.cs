/*
 * Spins a UI wheel around its z axis by speed degrees every frame, in the direction set by
 * isPositiveRotation. The spin starts in Start and runs until AbortSpine stops the stored
 * coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Ragdoll.Roulette
{
    class RouletteWheel : MonoBehaviour
    {
        #region FIELDS

        #region VARIABLES

        Coroutine coroutine;

        #endregion

        #endregion

        #region CLASSES

        [SerializeField]
        private RectTransform wheel;

        [SerializeField]
        private float speed;

        [SerializeField]
        private bool isPositiveRotation = true;

        #endregion

        #region METHODS

        private void Start()
        {
            SpineWheel();
        }

        internal void SpineWheel()
        {
            coroutine = StartCoroutine(WheelAnimation());
        }

        internal void AbortSpine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        /// <summary>
        /// The rotation is per frame, not per second. At 60 frames per second and speed 2, the
        /// wheel turns 120 degrees a second.
        /// </summary>
        IEnumerator WheelAnimation()
        {
            while (true)
            {
                if (isPositiveRotation)
                {
                    wheel.Rotate(new Vector3(0, 0, speed));
                }
                else
                {
                    wheel.Rotate(new Vector3(0, 0, -speed));
                }

                yield return null;
            }
        }

        #endregion
    }
}
