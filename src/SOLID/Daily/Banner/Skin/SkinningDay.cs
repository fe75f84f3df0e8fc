/*
 * Paints one upcoming (not current, not claimed) day tile in its normal look. SkinTheDay runs the
 * window, text and layout steps in turn, and each step writes straight onto the given Day's UI
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLID.Daily.Banner;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningDay
    {
        #region SkinTheDay
        internal void SkinTheDay(DailyReward.Day day, BannerWindows windows, int dayIndex, Sprite icon,
            int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, dayIndex, amount);
            CustomSkinner(day, type);
        }

        void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(false);
            day.rewardNormal.gameObject.SetActive(true);
            // Chest days get the windows' last-day frame; every other day shares the regular
            // normal frame.
            day.rewardNormal.sprite = day.isChestDay ? windows.normalLastSprite : windows.normalSprite;
            day.rewardNormalIcon.sprite = icon;
            day.rewardNormalIcon.color = Color.white;
        }

        void SetupWindowText(DailyReward.Day day, int dayIndex, int amount)
        {
            day.dayNormal.gameObject.SetActive(true);
            // dayIndex is zero-based, so index 0 is shown as day 1 with the fixed suffix.
            day.dayNormal.text = (dayIndex + 1) + " 天";
            day.rewardAmountNormal.text = "x" + amount;
            day.rewardAmountNormal.color = Color.white;
        }

        void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                day.normalTextMiniWindow.gameObject.SetActive(false);
                // Skin rewards hide the small text box and lower the icon to -25; every other type
                // keeps the box and puts the icon at -5.
                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
            }
            else
            {
                day.normalTextMiniWindow.gameObject.SetActive(true);
                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
            }
        }
        #endregion
    }
}
