/*
 * Holds the inspector references for one day cell's normal and selected visuals. It also plays a
 * short claimed-to-selected effect by showing an animator object for 1.32 seconds and then hiding
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    class Day : MonoBehaviour
    {
        [SerializeField] internal bool isChestDay = false;
        [Header("Normal")]
        [SerializeField] internal Image rewardNormal, rewardNormalIcon;
        [SerializeField] internal Text rewardAmountNormal, dayNormal;
        [SerializeField] internal Image normalTextMiniWindow;

        [Header("Selected")]
        [SerializeField] internal Image rewardSelected, rewardSelectedIcon;
        [SerializeField] internal Text rewardAmountSelected, daySelected;
        [SerializeField] internal Image selectedTextMiniWindow;
        [SerializeField] internal Animator ClaimedSelectedAnimator;
        Coroutine routine;

        /// <summary>
        /// Calls made while the effect is running are ignored; the coroutine clears routine when it
        /// ends, so a later call can replay it.
        /// </summary>
        internal void StartRoutine()
        {
            if (routine == null)
            {
                routine = StartCoroutine(SetNextSelectedOnCurrentClaimed());
            }
        }

        System.Collections.IEnumerator SetNextSelectedOnCurrentClaimed()
        {
            ClaimedSelectedAnimator.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.32f);
            ClaimedSelectedAnimator.gameObject.SetActive(false);
            routine = null;
        }
    }
}
