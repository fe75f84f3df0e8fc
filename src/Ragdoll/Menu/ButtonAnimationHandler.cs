/*
 * Wraps an Animator so that a button press fires its "Press" trigger, which is hashed once per
 * instance into PressAnimation.
 */
using System;
using UnityEngine;

namespace Ragdoll.Menu
{
    [Serializable]
    class ButtonAnimationHandler
    {
        [Tooltip("The button animator component.")]
        [SerializeField] internal Animator animator;

        internal void PressButtonAnimation()
        {
            animator.SetTrigger(PressAnimation);
        }
        int PressAnimation = Animator.StringToHash("Press");
    }
}
