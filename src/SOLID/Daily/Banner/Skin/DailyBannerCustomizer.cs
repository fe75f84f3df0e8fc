/*
 * Skins the daily reward banner's day windows from a list of gifts. SetupGifts starts a coroutine
 * that waits one second and then picks an icon for each gift in the table. Skin rewards go through
 * the table; other gifts are chosen by amount bands from the matching skin entry. The coroutine
 * yields a frame per gift and then skins every day window as a normal day. SkinningAllToClaimed
 * re-skins the earlier days as claimed. The Skinning helper objects do the per-state drawing,
 * while BannerWindows and its base classes carry the sprites and renderers.
 */
using SOLID.Daily.Gifts;
using SOLID.Daily.Skins;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DailyReward;

namespace SOLID.Daily.Banner.Skin
{
    class DailyBannerCustomizer : MonoBehaviour
    {
        [SerializeField] List<Day> days = new List<Day>();

        [SerializeField] BannerWindows windows;

        SkinningDay skinningDay = new SkinningDay();
        SkinningSelectedDay skinningSelectedDay = new SkinningSelectedDay();
        SkinningClaimedDay skinningClaimedDay = new SkinningClaimedDay();
        SkinningClaimedSelectedDay skinningClaimedSelectedDay = new SkinningClaimedSelectedDay();
        SkinningActiveWindow skinningActiveWindow = new SkinningActiveWindow();

        internal void SkinningAllWindowsToNormalDay(List<DailyGift> gifts)
        {
            // The loop runs over days and indexes gifts with the same i, so gifts needs at least
            // as many entries as days.
            for (int i = 0; i < days.Count; i++)
            {
                skinningDay.SkinTheDay(days[i], windows, i, gifts[i].icon, gifts[i].amount, gifts[i].type);
            }
        }

        /// <summary>
        /// nextGiftIndex 0 or 1, or any value of giftsCount or more, leaves everything unchanged.
        /// Example: nextGiftIndex 4 with giftsCount 7 gives indexToSkin 3, so days 0 to 2 are
        /// skinned as claimed.
        /// </summary>
        internal void SkinningAllToClaimed(int nextGiftIndex, int giftsCount, List<DailyGift> gifts)
        {
            var indexToSkin = nextGiftIndex;

            if (nextGiftIndex > 0)
            {
                if (indexToSkin > 1 && indexToSkin < giftsCount)
                    indexToSkin -= 1;
                else
                    return;

                for (int i = 0; i < indexToSkin; i++)
                {
                    skinningClaimedDay.SkinTheDay(days[i], windows, gifts[i].icon, gifts[i].amount, gifts[i].type);
                }
            }
        }

        internal void SetupGifts(DailyTable table)
        {
            StartCoroutine(SetupGiftsInUI(table));
        }

        IEnumerator SetupGiftsInUI(DailyTable table)
        {
            yield return new WaitForSeconds(1);

            foreach (var gift in table.gifts)
            {
                // The entry's fields are read without a check for non-skin gifts, so the lookup
                // must find an entry for every non-skin gift type.
                var skin = table.skins.skins.Find(x => x.dailyRewardType == gift.type);

                if (gift.type == DailyRewardType.Skin)
                {
                    table.SetSkinReward(table.skins, gift);
                }
                else if (gift.amount >= 0 && gift.amount <= skin.slightlyMax)
                {
                    gift.icon = skin.slightly;
                }
                else if (gift.amount >= skin.normallyMin && gift.amount <= skin.normallyMax)
                {
                    gift.icon = skin.normally;
                }
                else if (gift.amount >= skin.manyMin)
                {
                    gift.icon = skin.many;
                }

                // Processing spreads over frames, one gift per frame.
                yield return new WaitForEndOfFrame();
            }

            yield return null;

            // The day windows are skinned only after every gift has its icon set.
            SkinningAllWindowsToNormalDay(table.gifts);
        }
    }

    [System.Serializable]
    class BannerWindows : ActiveWindowEffects
    {
        [SerializeField] internal Sprite normalSprite;
        [SerializeField] internal Sprite normalLastSprite;
        
        [SerializeField] internal Sprite selectedSprite;
        [SerializeField] internal Sprite selectedLastSprite;

        [SerializeField] internal Sprite claimedNormalSprite;
        [SerializeField] internal Sprite claimedSelectedSprite;
    }

    [System.Serializable]
    class ActiveWindowEffects : ActiveWindowUIElements
    {
        [SerializeField] internal SpriteRenderer coin2;
        [SerializeField] internal SpriteRenderer coin3;
        [SerializeField] internal SpriteRenderer souls;
        [SerializeField] internal SpriteRenderer blood;

        [SerializeField] internal GameObject skinAnimation;

        /// <summary>
        /// Coins up to 500 give coin2, so 500 gives coin2 and 501 gives coin3. Souls gives souls
        /// and Energy gives blood. Any other type, Skin included, gives null.
        /// </summary>
        internal SpriteRenderer GetTypedSpriteRendererAW(DailyRewardType type, int rewardAmount)
        {
            if (type == DailyRewardType.Coins && rewardAmount <= 500)
            {
                return coin2;
            }
            if (type == DailyRewardType.Coins && rewardAmount > 500)
            {
                return coin3;
            }
            if (type == DailyRewardType.Souls)
            {
                return souls;
            }
            if (type == DailyRewardType.Energy)
            {
                return blood;
            }

            return null;
        }
    }

    [System.Serializable]
    class ActiveWindowUIElements
    {
        [SerializeField] internal Image activeWindow;
        [SerializeField] internal Image activeWindowRewardIcon;
        [SerializeField] internal Text activeWindowDayText;
    }
}
