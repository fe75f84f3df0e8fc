/*
 * Fills the large active-reward window. It switches off every reward-type visual, sets the frame,
 * day text and icon, then turns on the one visual the reward type needs.
 */
using UnityEngine;
using SOLID.Daily.Banner;

namespace SOLID.Daily.Banner.Skin
{
    internal class SkinningActiveWindow
    {
        internal void CustomizeActiveWindow(BannerWindows windows, Sprite windowSprite, Sprite icon, string dayText, DailyReward.DailyRewardType type, int amount)
        {
            // Everything is switched off first so that a visual from a reward shown earlier never
            // stays on beside the new one.
            windows.coin2.gameObject.SetActive(false);
            windows.coin3.gameObject.SetActive(false);
            windows.blood.gameObject.SetActive(false);
            windows.souls.gameObject.SetActive(false);
            windows.skinAnimation.SetActive(false);

            windows.activeWindow.sprite = windowSprite;
            windows.activeWindowDayText.text = dayText;
            windows.activeWindowRewardIcon.sprite = icon;

            if (type != DailyReward.DailyRewardType.Chest && type != DailyReward.DailyRewardType.Skin)
            {
                windows.activeWindowRewardIcon.enabled = false;
                // For plain resource types the icon is hidden and the visual chosen by type and
                // amount is shown. The null-conditional calls skip showing anything when the
                // lookup returns null.
                windows.GetTypedSpriteRendererAW(type, amount)?.gameObject?.SetActive(true);
            }
            else if (type == DailyReward.DailyRewardType.Skin)
            {
                windows.activeWindowRewardIcon.enabled = true;
                windows.skinAnimation.SetActive(true);
            }
            else
            {
                windows.activeWindowRewardIcon.enabled = true;
            }
        }
    }
}
