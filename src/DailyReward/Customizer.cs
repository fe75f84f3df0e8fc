/*
 * Styles the calendar's day tiles and the large active window from the gift list held by the
 * linked DailyRewardComponent. Each tile in days pairs by index with mainComponent.gifts and has a
 * normal and a selected half. Callers pick one of four looks per tile: upcoming, current, past, or
 * current and claimed. The current look also fills the active window and plays a short highlight
 * animation, and one coroutine field keeps that animation to a single run at a time. Skin prizes
 * hide the small amount window and get their icon placed lower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    internal class Customizer : MonoBehaviour
    {
        [SerializeField] private DailyRewardComponent mainComponent;
        /// <summary>
        /// Tile frames: the Last variants are used on chest days, and the claimed sprites replace
        /// both kinds once a day is past.
        /// </summary>
        [SerializeField] private Sprite normalSprite;
        [SerializeField] private Sprite normalLastSprite;
        [SerializeField] private Sprite selectedSprite;
        [SerializeField] private Sprite selectedLastSprite;
        [SerializeField] private Sprite claimedNormalSprite;
        [SerializeField] private Sprite claimedSelectedSprite;
        [SerializeField] private Image activeWindow;
        [SerializeField] private Image activeWindowRewardIcon;
        [SerializeField] private Text activeWindowDayText;
        [Header("Activate window Gifs")]
        [SerializeField] internal SpriteRenderer coin2;
        [SerializeField] internal SpriteRenderer coin3;
        [SerializeField] internal SpriteRenderer soul;
        [SerializeField] internal SpriteRenderer blood;
        [SerializeField] internal GameObject skinAnimation;
        [Space(5)]
        [SerializeField] internal List<Day> days = new List<Day>();

        /// <summary>
        /// The running highlight animation, or null when none runs; SelectedOnClaimed clears it
        /// when it finishes, and OnDisable when the window is disabled before then.
        /// </summary>
        private Coroutine coroutine;

        private void OnDisable()
        {
            // Disabling the window stops a running highlight before it hides its animator and
            // clears the field, so both are done here.
            if (coroutine != null)
            {
                foreach (var day in days)
                {
                    day.ClaimedSelectedAnimator.gameObject.SetActive(false);
                }
                coroutine = null;
            }
        }

        internal void CustomizeNormalDay(int index, Sprite rewardIcon, int rewardAmount, DailyRewardType type)
        {
            // Shows only the normal half of the tile, so an earlier selected look does not linger.
            days[index].rewardSelected.gameObject.SetActive(false);
            days[index].rewardNormal.gameObject.SetActive(true);

            if (!days[index].isChestDay)
            {
                days[index].rewardNormal.sprite = normalSprite;
            }
            else
            {
                days[index].rewardNormal.sprite = normalLastSprite;
            }
            days[index].rewardAmountNormal.text = "x" + rewardAmount;
            days[index].rewardAmountNormal.color = Color.white;
            days[index].dayNormal.gameObject.SetActive(true);
            int dayNumber = index + 1;
            // Labels are 1-based: index 0 shows day 1.
            days[index].dayNormal.text = dayNumber + " 天";

            days[index].rewardNormalIcon.sprite = rewardIcon;
            days[index].rewardNormalIcon.color = Color.white;

            // Skin icons drop to y -25 with the amount window hidden; other types sit at y -5
            // above it.
            if  (type == DailyRewardType.Skin)
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            }

        }

        internal void CustimizeSelectedDay(int index, Sprite rewardIcon, int rewardAmount, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(true);
            days[index].rewardNormal.gameObject.SetActive(false);

            if (!days[index].isChestDay)
            {
                days[index].rewardSelected.sprite = selectedSprite;
            }
            else
            {
                days[index].rewardSelected.sprite = selectedLastSprite;
                // Chest tiles reset the day label to white; other tiles keep the label's current
                // colour.
                days[index].daySelected.color = Color.white;
            }

            days[index].rewardAmountSelected.text = "x" + rewardAmount;
            days[index].daySelected.gameObject.SetActive(true);
            int dayNumber = index + 1;
            days[index].daySelected.text = dayNumber + " 天";
            days[index].rewardAmountSelected.color = Color.white;

            days[index].rewardSelectedIcon.sprite = rewardIcon;
            days[index].rewardSelectedIcon.color = Color.white;

            // The active window copies the frame just chosen, so chest days get the chest frame
            // there too.
            CustomizeActiveWindow(days[index].rewardSelected.sprite, rewardIcon, dayNumber + " 天", type, rewardAmount);

            if (type == DailyRewardType.Skin)
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                // Skin icons grow to 156 units square on the selected tile and others to 128; the
                // normal-tile methods never set a size.
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }

            // A call made while an animation still runs starts no new one, even for a different
            // tile.
            if (coroutine == null)
            {
                coroutine = StartCoroutine(SelectedOnClaimed(days[index].ClaimedSelectedAnimator));
            }
        }

        internal void CustomizeNormalClaimedDay(int index, Sprite rewardClaimedIcon, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(false);
            days[index].rewardNormal.gameObject.SetActive(true);

            // Past days keep their prize icon but greyed, and they lose the day label; the amount
            // text is greyed but keeps its value.
            days[index].rewardNormal.sprite = claimedNormalSprite;
            days[index].rewardAmountNormal.color = Color.grey;

            days[index].rewardNormalIcon.sprite = rewardClaimedIcon;
            days[index].rewardNormalIcon.color = Color.grey;
            days[index].dayNormal.gameObject.SetActive(false);

            if (type == DailyRewardType.Skin)
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                days[index].normalTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            }
        }

        internal void CustomizeSelectedClaimedDay(int index, Sprite rewardClaimedIcon, DailyRewardType type)
        {
            days[index].rewardSelected.gameObject.SetActive(true);
            days[index].rewardNormal.gameObject.SetActive(false);

            days[index].rewardSelected.sprite = claimedSelectedSprite;
            days[index].rewardAmountSelected.color = Color.grey;

            days[index].rewardSelectedIcon.sprite = rewardClaimedIcon;
            days[index].rewardSelectedIcon.color = Color.grey;
            // Hides the day label, which CustimizeSelectedDay turns back on.
            days[index].daySelected.gameObject.SetActive(false);

            if (type == DailyRewardType.Skin)
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(false);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                days[index].selectedTextMiniWindow.gameObject.SetActive(true);
                days[index].rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                days[index].rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }
        }

        private void CustomizeActiveWindow(Sprite windowSprite, Sprite rewardIcon, string dayText, DailyRewardType type, int amount)
        {
            coin2.gameObject.SetActive(false);
            coin3.gameObject.SetActive(false);
            soul.gameObject.SetActive(false);
            blood.gameObject.SetActive(false);
            skinAnimation.SetActive(false);

            activeWindow.sprite = windowSprite;
            activeWindowRewardIcon.sprite = rewardIcon;
            activeWindowDayText.text = dayText;

            // Currency and energy show an animated renderer instead of the static icon; skins show
            // the icon plus the skin animation, and chests show the icon alone.
            if  (type != DailyRewardType.Chest && type != DailyRewardType.Skin)
            {
                activeWindowRewardIcon.enabled = false;
                GetTypedSpriteRendererAW(type, amount).gameObject.SetActive(true);
            }
            else if(type == DailyRewardType.Skin)
            {
                activeWindowRewardIcon.enabled = true;
                skinAnimation.SetActive(true);
            }
            else
            {
                activeWindowRewardIcon.enabled = true;
            }
        }

        internal void CustomizeAllToNormal()
        {
            foreach (var day in days)
            {
                // IndexOf returns the first match, so the same Day listed twice would restyle the
                // first slot twice.
                int index = days.IndexOf(day);
                CustomizeNormalDay(index, mainComponent.gifts[index].icon, 
                    mainComponent.gifts[index].GetAmount(), mainComponent.gifts[index].GetDailyRewardType());
            }
        }

        internal void CustomizeAllToNormalClaimed()
        {
            if (mainComponent.data.nextGiftID > 0)
            {
                int normalClaimedCounter = mainComponent.data.nextGiftID;

                // Greys one tile fewer than nextGiftID, and only when it lies strictly between 1
                // and gifts.Count. With 8 gifts, nextGiftID 4 greys days 0 to 2 and 7 greys days 0
                // to 5, while 1 leaves every tile as it was.
                if (normalClaimedCounter > 1 && normalClaimedCounter < mainComponent.gifts.Count)
                {
                    normalClaimedCounter--;
                }
                else
                {
                    return;
                }

                for (int i = 0; i < normalClaimedCounter; i++)
                {
                    CustomizeNormalClaimedDay(i, mainComponent.gifts[i].icon, mainComponent.gifts[i].GetDailyRewardType());
                }
            }
        }

        internal SpriteRenderer GetTypedSpriteRendererAW(DailyRewardType type, int rewardAmount)
        {
            // Coins split at 1200: an amount of 1199 picks coin2 and 1200 picks coin3. Chest, Skin
            // and any other type return null; CustomizeActiveWindow calls this only for types
            // other than Chest and Skin.
            if  (type == DailyRewardType.Coins && rewardAmount <= 1199)
            {
                return coin2;
            }
            else if (type == DailyRewardType.Coins && rewardAmount >= 1200)
            {
                return coin3;
            }
            else if (type == DailyRewardType.Souls)
            {
                return soul;
            }
            else if (type == DailyRewardType.Energy)
            {
                return blood;
            }
            else
            {
                return null;
            }
        }

        private IEnumerator SelectedOnClaimed(Animator anim)
        {
            // Shows the tile's animator object for 1.32 seconds, then hides it and clears the
            // field so the next selection can start a new run.
            anim.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.32f);
            anim.gameObject.SetActive(false);
            coroutine = null;
        }
    }
}
