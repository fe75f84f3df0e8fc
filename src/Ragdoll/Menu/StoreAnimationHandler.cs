/*
 * Opens and closes the store. Opening sets isActive, disables the listed buttons, fires "GoAway"
 * on the holder Animator and fires "Activate" on the store Animator. Closing reverses each step,
 * using "GoBack" and "Deactivate".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [Serializable]
    class StoreAnimationHandler
    {
        readonly int goAway = Animator.StringToHash("GoAway"),
                     goBack = Animator.StringToHash("GoBack"),
                     activate = Animator.StringToHash("Activate"),
                     deactivate = Animator.StringToHash("Deactivate");

        [SerializeField] Animator holder;

        [SerializeField] Button[] buttons;

        [SerializeField] Animator storeHolder;

        internal bool isActive;

        internal void ActivateStore()
        {
            GGManager.Log("ActivateStore");
            isActive = true;
            // Null entries in buttons are skipped.
            foreach (var button in buttons)
            {
                if (button != null)
                    button.interactable = false;
            }

            holder.SetTrigger(goAway);
            storeHolder.SetTrigger(activate);
        }

        internal void DeactivateStore()
        {
            isActive = false;
            foreach (var button in buttons)
            {
                if (button != null)
                    button.interactable = true;
            }

            holder.SetTrigger(goBack);
            storeHolder.SetTrigger(deactivate);
        }
    }
}
