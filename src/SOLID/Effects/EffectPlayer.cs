/*
 * Plays a particle effect. Awake hides the effect object and copies the inspector's playOnAwake
 * and loop into the system's main module. PlayEffect only shows and plays the effect. PlayEnd also
 * sets the flag read by IsPlaying and starts a coroutine that waits main.duration. The coroutine
 * then hides the effect, detaches and deactivates the given object if there is one, and clears the
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SOLID.Effects
{
    public class EffectPlayer : MonoBehaviour, IEffectPlayer
    {
        [SerializeField] internal ParticleSystem effect;

        [SerializeField] bool playOnAwake, loop;

        bool isPlaying;

        void Awake()
        {
            effect.gameObject.SetActive(false);

            var main = effect.main;

            main.playOnAwake = playOnAwake;
            main.loop = loop;
        }

        public void PlayEffect()
        {
            effect.gameObject.SetActive(true);
            effect.Play();
        }

        public bool IsPlaying()
        {
            return isPlaying;
        }

        public void PlayEnd(GameObject go)
        {
            isPlaying = true;

            effect.gameObject.SetActive(true);
            effect.Play();
            StartCoroutine(EffectTime(go));
        }

        IEnumerator EffectTime(GameObject go = null)
        {
            // The wait is one main.duration, so a looping effect is still hidden after a single
            // cycle.
            yield return new WaitForSeconds(effect.main.duration);

            effect.gameObject.SetActive(false);

            if (go != null)
            {
                // Unparenting before deactivating leaves the object at the scene root.
                go.transform.parent = null;
                go.SetActive(false);
            }
            isPlaying = false;
        }
    }
}
