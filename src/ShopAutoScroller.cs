/*
 * Scrolls the shop to the first locked character the player can afford, using the inherited
 * character check, and reports whether one was found.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;

/// <summary>
/// Contains general methods for auto scrolling shop
/// </summary>
internal class ShopAutoScroller : CheckForCharacter
{
    internal bool ScrollPosition(ScrollPositionController scroll, StoreCharacters store, int coins, int souls)
    {
        CharacterObject hero = GetCharacter(coins, souls, store);

        if (hero != null)
        {
            // Matches the store entry by characterType, because the chosen hero is a data object
            // rather than a list entry.
            int indexToSet = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == hero.characterType));

            scroll.SetScrollPosition(indexToSet);

            return true;
        }

        // Returns false without scrolling when nothing is affordable.
        return false;
    }
}
