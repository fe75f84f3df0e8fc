/*
 * Slides a group of UI elements between an on-screen and an off-screen anchored position.
 * MoveInSide and MoveOutSide each stop any running slide and start a coroutine. Every frame, that
 * coroutine steps each element toward its target until all elements are on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MenuAnimations
{
    internal class SlideAnimation : MonoBehaviour
    {
        [SerializeField]
        internal List<AnimatedRectTransform> animatedObjects = new List<AnimatedRectTransform>();
        [SerializeField]
        [Range(0, 100)]
        internal float speed;


        internal void MoveInSide()
        {
            // Stopping first lets a call made mid-slide reverse the direction, so two coroutines
            // never pull against each other.
            StopAllCoroutines();
            StartCoroutine(AnimationInSide());
        }

        internal void MoveOutSide()
        {
            StopAllCoroutines();
            StartCoroutine(AnimationOutSide());
        }

        private IEnumerator AnimationInSide()
        {
            // The check runs before each step, so a group already in place ends at once without
            // moving.
            while (!IsAllOnPlaceInSide())
            {
                foreach (AnimatedRectTransform animatedObject in animatedObjects)
                {
                    animatedObject.MoveToStandingPosition(speed);
                }

                yield return null;
            }
        }

        private IEnumerator AnimationOutSide()
        {
            while (!IsAllOnPlaceOutSide())
            {
                foreach (AnimatedRectTransform animatedObject in animatedObjects)
                {
                    animatedObject.MoveToOutSide(speed);
                }

                yield return null;
            }
        }

        private bool IsAllOnPlaceInSide()
        {
            if (animatedObjects.TrueForAll(a => (a.rectTransform.anchoredPosition == a.standingPosition)))
            {
                return true;
            }

            return false;
        }

        private bool IsAllOnPlaceOutSide()
        {
            if (animatedObjects.TrueForAll(a => (a.rectTransform.anchoredPosition == a.outSidePosition)))
            {
                return true;
            }

            return false;
        }
    }

    [Serializable]
    internal class AnimatedRectTransform
    {
        [SerializeField]
        internal RectTransform rectTransform;
        [SerializeField]
        internal Vector2 standingPosition;
        [SerializeField]
        internal Vector2 outSidePosition;

        internal void MoveToOutSide(float speed)
        {
            // Each frame moves at most speed * deltaTime, so speed is units per second. For
            // example, speed 50 at 0.02 s per frame moves 1 unit. MoveTowards never overshoots the
            // target.
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, outSidePosition, Time.deltaTime * speed);
        }

        internal void MoveToStandingPosition(float speed)
        {
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, standingPosition, Time.deltaTime * speed);
        }
    }
}
