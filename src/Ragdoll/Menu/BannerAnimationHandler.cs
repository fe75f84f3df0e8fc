/*
 * Shows and hides a banner. Activating shrinks the listed objects to zero scale after one second,
 * disables the listed buttons and grows the animator's object to full scale after one second. It
 * then plays an Animator trigger, a restarted slide object with a sound, or both. Deactivating
 * runs the same animation choice first, then undoes the scaling and the buttons. The two bools
 * pick the mode, and isBannerActive records which of the two methods ran last so isActive can
 * report it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ragdoll.Menu
{
    [Serializable]
    class BannerAnimationHandler
    {
        /// <summary>
        /// Trigger names are hashed once per handler instance, so SetTrigger can take them as ints.
        /// </summary>
        readonly int Activate   = Animator.StringToHash("Activate"),
                     Deactivate = Animator.StringToHash("Deactivate");

        [Tooltip("The other buttons that's need to be not interactables.")]
        [SerializeField] Button[] buttons;

        [Space(5f)]
        [Tooltip("The objects that's need to be hiden when bunner active.")]
        [SerializeField] GameObject[] gameObjects;

        [Tooltip("If true - use Animator parameter, else - use slide Animation.")]
        [SerializeField] bool useBannerAnimation = true;
        [SerializeField] bool useBoth;

        [SerializeField] GameObject charactersHolder;
        [SerializeField] GameObject SlideAnimation;

        [Tooltip("The Banner animator component.")]
        [SerializeField] internal Animator animator;

        bool isBannerActive;

        internal void ActivateBanner()
        {
            foreach (var go in gameObjects)
                go.Hider(new Vector3(0f, 0f, 0f), 1f);

            foreach (var button in buttons)
            {
                // Null entries in buttons are skipped rather than throwing.
                if (button != null)
                    button.interactable = false;
            }

            // Goes through Hider, so the banner only reaches full scale one second after this
            // call.
            animator.gameObject.Hider(new Vector3(1f, 1f, 1f), 1f);

            // useBoth only matters when useBannerAnimation is false; with useBannerAnimation true
            // only the trigger plays, whatever useBoth holds.
            if (useBannerAnimation)
            {
                animator.SetTrigger(Activate);
            }
            else if (!useBannerAnimation && !useBoth)
            {
                animator.enabled = false;

                // Deactivating before activating restarts the slide object, because the Activate
                // extension calls SetActive(true) only when the object is inactive in the
                // hierarchy.
                SlideAnimation.Deactivate();

                AudioManager.instance.SlidePlane();

                SlideAnimation.Activate();
            }
            else if (useBoth)
            {
                animator.SetTrigger(Activate);

                SlideAnimation.Deactivate();

                AudioManager.instance.SlidePlane();

                SlideAnimation.Activate();
            }

            isBannerActive = true;
        }
        internal bool isActive()
        {
            return isBannerActive;
        }
        internal void DeactivateBanner()
        {
            if (useBannerAnimation)
            {
                animator.SetTrigger(Deactivate);
            }
            else if (!useBoth && !useBannerAnimation)
            {
                animator.enabled = false;

                SlideAnimation.Deactivate();

                AudioManager.instance.SlidePlane();

                SlideAnimation.Activate();
            }
            else if (useBoth)
            {
                animator.SetTrigger(Deactivate);

                SlideAnimation.Deactivate();

                AudioManager.instance.SlidePlane();

                SlideAnimation.Activate();
            }

            // The hidden objects return to scale 1 one second after this call, not at once.
            foreach (var go in gameObjects)
                 go.Hider(new Vector3(1f, 1f, 1f), 1f);

            foreach (var button in buttons)
            {
                if (button != null)
                    button.interactable = true;
            }

            // The banner object keeps its scale for one more second, so the Deactivate trigger or
            // slide can play before it shrinks to zero.
            animator.gameObject.Hider(new Vector3(0f, 0f, 0f), 1f);

            isBannerActive = false;
        }
    }
}
