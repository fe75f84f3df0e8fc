/*
 * Paints the current day's tile once its reward has been claimed. The claimed-selected sprite is
 * used and the icon and amount are greyed, while the layout still follows the reward type.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLID.Daily.Banner;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningClaimedSelectedDay
    {
        /// <summary>
        /// Unlike SkinTheSelectedDay, this never calls StartRoutine on the Day. It writes the day
        /// and amount text as SkinTheSelectedDay does, and greys the amount.
        /// </summary>
        internal void SkinTheSelectedClaimedDay(DailyReward.Day day, BannerWindows windows, int dayIndex, Sprite icon, int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, dayIndex, amount);
            CustomSkinner(day, type);
        }

        void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(true);
            day.rewardNormal.gameObject.SetActive(false);
            // Chest and regular days get the same claimed-selected sprite, and the day label
            // colour is left as it is.
            day.rewardSelected.sprite = windows.claimedSelectedSprite;
            day.rewardSelectedIcon.sprite = icon;
            day.rewardSelectedIcon.color = Color.grey;
        }

        void SetupWindowText(DailyReward.Day day, int dayIndex, int amount)
        {
            day.daySelected.gameObject.SetActive(true);
            day.daySelected.text = (dayIndex + 1) + " 天";
            day.rewardAmountSelected.text = "x" + amount;
            day.rewardAmountSelected.color = Color.grey;
        }

        void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                day.selectedTextMiniWindow.gameObject.SetActive(false);
                day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                day.selectedTextMiniWindow.gameObject.SetActive(true);
                day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }
        }
    }
}
