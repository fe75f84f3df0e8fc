/*
 * Drives a side banner through an Animator's "Activate" and "Deactivate" triggers and sets the
 * listed buttons' interactable flag opposite to the banner's state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [Serializable]
    class SideBunnerAnimationHandler
    {
        [Tooltip("The other buttons that's need to be not interactables.")]
        [SerializeField] Button[] buttons;

        [SerializeField] GameObject charactersHolder;

        [Tooltip("The side banner animator component.")]
        [SerializeField] Animator animator;

        int Activate = Animator.StringToHash("Activate");
        int Deactivate = Animator.StringToHash("Deactivate");
        internal void ActivateBanner()
        {
            animator.SetTrigger(Activate);

            // Entries are used without a null check, so every element of buttons must be assigned.
            foreach (var button in buttons)
                button.interactable = false;
        }
        internal void DeactivateBanner()
        {
            animator.SetTrigger(Deactivate);

            foreach (var button in buttons)
                button.interactable = true;
        }
    }
}
