/*
 * Paints the current day's tile in its selected look: the selected frame replaces the normal one,
 * then the icon, label and amount are filled and the layout follows the reward type. The Day's own
 * routine starts last. Only selected-side fields are written, so the normal-side fields keep
 * whatever they held before.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLID.Daily.Banner;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningSelectedDay
    {
        #region SkinTheSelectedDay
        internal void SkinTheSelectedDay(DailyReward.Day day, BannerWindows windows, int dayIndex,
            Sprite icon, int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, dayIndex, amount);
            CustomSkinner(day, type);
            // Called only after every selected-side field has been set.
            day.StartRoutine();
        }

        void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(true);
            day.rewardNormal.gameObject.SetActive(false);
            day.rewardSelected.sprite = day.isChestDay ? windows.selectedLastSprite : windows.selectedSprite;
            // On chest days the day label is forced to white; on other days its current colour
            // stays unchanged.
            day.daySelected.color = day.isChestDay ? Color.white : day.daySelected.color;
            day.rewardSelectedIcon.sprite = icon;
            day.rewardSelectedIcon.color = Color.white;
        }

        void SetupWindowText(DailyReward.Day day, int dayIndex, int amount)
        {
            day.daySelected.gameObject.SetActive(true);
            day.daySelected.text = (dayIndex + 1) + " 天";
            day.rewardAmountSelected.text = "x" + amount;
            day.rewardAmountSelected.color = Color.white;
        }

        void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                day.selectedTextMiniWindow.gameObject.SetActive(false);
                day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -25);
                // The selected icon is also resized: 156 square for skins and 128 for other types.
                // The normal-state skinner only moves its icon.
                day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(156, 156);
            }
            else
            {
                day.selectedTextMiniWindow.gameObject.SetActive(true);
                day.rewardSelectedIcon.rectTransform.anchoredPosition = new Vector2(0, -5);
                day.rewardSelectedIcon.rectTransform.sizeDelta = new Vector2(128, 128);
            }
        }
        #endregion
    }
}
