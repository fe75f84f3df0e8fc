/*
 * Shows one store entry. UpdateContent links the cell to its Character, shows that character's
 * sprite, and runs the epic glow only for special unlocked characters. Scrolling drives the cell
 * by freezing its scroll animation at a normalized time. Character's unlock paths call PlayEffect,
 * and a coroutine later turns the effect off.
 */
using System.Collections;
using UnityEngine;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class ScrollViewCell : FancyScrollViewCell<CellDto>
    {
        // Animator のハッシュを取っておく
        static class AnimatorHash
        {
            public static readonly int Scroll = Animator.StringToHash("scroll");
        }

        [SerializeField] Animator animator = null;
        [SerializeField] internal Character person;
        [SerializeField] internal Image img;
        [SerializeField] GameObject effect;
        [SerializeField] 
        ParticleSystem EpicGlow;
        [SerializeField]
        ParticleSystem EpicEffect;
        float lastPosition;

        protected void OnEnable()
        {
            // Reapplies the last pose so a re-enabled cell returns to where it last was.
            UpdatePosition(lastPosition);
        }

        /// <summary>
        /// データを更新する
        /// </summary>
        public override void UpdateContent(CellDto itemData)
        {
            person = itemData.person;

            // Back-link that Character uses to call PlayEffect on this cell.
            person.cell = this;

            img.sprite = person.GetCorrectSprite();
            if(person.GetData().isSpecial && person.GetData().isUnlocked)
            {
                EpicGlow.gameObject.SetActive(true);
                EpicGlow.Play();
            }
            else
            {
                EpicGlow.Stop();
                EpicGlow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// アニメーションの時間を制御する
        /// </summary>
        public override void UpdatePosition(float position)
        {
            // position is the normalized time of the scroll animation, so 0.5 shows its middle.
            // Speed 0 keeps the animation from advancing on its own.
            animator.Play(AnimatorHash.Scroll, -1, position);
            animator.speed = 0;

            lastPosition = position;
        }

        internal void PlayEffect(bool isSpecial)
        {
            if (!isSpecial)
            {
                effect.SetActive(true);
                EpicEffect.gameObject.SetActive(false);
                EpicGlow.gameObject.SetActive(false);
            }
            else
            {
                EpicEffect.gameObject.SetActive(true);
                EpicEffect.Play();
                EpicGlow.gameObject.SetActive(true);
                EpicGlow.Play();
            }
            StartCoroutine(EffectOff(isSpecial));
        }

        IEnumerator EffectOff(bool isSpecial)
        {
            // An ordinary unlock shows its effect for one second.
            if (!isSpecial)
            {
                yield return new WaitForSeconds(1f);
                effect.SetActive(false);
            }
            else
            {
                // A special unlock waits for the glow's configured duration, then stops the burst
                // effect. The glow itself stays on.
                yield return new WaitForSeconds(EpicGlow.main.duration);
                EpicEffect.Stop();
                EpicEffect.gameObject.SetActive(false);
            }
        }
    }
}
