/*
 * Paints a past, already claimed day in the normal slot, with the icon and amount tinted grey to
 * mark it as taken. SkinTheDay keeps the same window, text and layout order as the other day
 * skinners.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLID.Daily.Banner;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningClaimedDay
    {
        #region SkinClaimedDay
        internal void SkinTheDay(DailyReward.Day day, BannerWindows windows, Sprite icon, int amount, DailyReward.DailyRewardType type)
        {
            SetupWindow(day, windows, icon);
            SetupWindowText(day, amount);
            CustomSkinner(day, type);
        }

        void SetupWindow(DailyReward.Day day, BannerWindows windows, Sprite icon)
        {
            day.rewardSelected.gameObject.SetActive(false);
            day.rewardNormal.gameObject.SetActive(true);
            // Claimed tiles use the one claimed frame whether or not it is a chest day.
            day.rewardNormal.sprite = windows.claimedNormalSprite;
            day.rewardNormalIcon.sprite = icon;
            day.rewardNormalIcon.color = Color.grey;
        }

        /// <summary>
        /// The day label text is not written here, so it keeps what was set on it earlier; the
        /// amount is written and greyed.
        /// </summary>
        void SetupWindowText(DailyReward.Day day, int amount)
        {
            day.dayNormal.gameObject.SetActive(true);
            day.rewardAmountNormal.text = "x" + amount;
            day.rewardAmountNormal.color = Color.grey;
        }

        void CustomSkinner(DailyReward.Day day, DailyReward.DailyRewardType type)
        {
            if (type == DailyReward.DailyRewardType.Skin)
            {
                day.normalTextMiniWindow.gameObject.SetActive(false);
                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0f, -25f);
            }
            else
            {
                day.normalTextMiniWindow.gameObject.SetActive(true);
                day.rewardNormalIcon.rectTransform.anchoredPosition = new Vector2(0f, -5f);
            }
        }
        #endregion
    }
}
