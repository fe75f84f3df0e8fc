/*
 * Slides a side button horizontally between its starting x and a position moved left by its own
 * width plus an offset. It does this by passing a position-setting lambda to the SLayout Animate
 * call.
 */
using System;
using UnityEngine;

namespace Ragdoll.Menu
{
    [Serializable]
    class SideButtonsAnimatorHandler
    {
        [Tooltip("The side button animator component.")]
        [SerializeField] SLayout sButton;

        float startButX, widthOffset, hideAnimTime;

        /// <summary>
        /// Must run before SlideIn or SlideOut, because it records the current x as the rest
        /// position and stores the offset and the duration.
        /// </summary>
        internal void SetSettings(float off, float time)
        {
            startButX = sButton.position.x;
            widthOffset = off;
            hideAnimTime = time;
        }
        internal void SlideIn()
        {
            // Any animation still running is cancelled before the new one starts.
            if (sButton.isAnimating)
                sButton.CancelAnimations();

            sButton.Animate(hideAnimTime, () => sButton.position = new Vector2(startButX, sButton.position.y));
        }
        internal void SlideOut()
        {
            if (sButton.isAnimating)
                sButton.CancelAnimations();

            // Example: with startButX 100, width 80 and offset 20, the target x is 0.
            sButton.Animate(hideAnimTime,
                () => sButton.position = new Vector2(startButX - sButton.width - widthOffset, sButton.position.y));
        }
    }
}
