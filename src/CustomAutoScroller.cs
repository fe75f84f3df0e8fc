/*
 * Scrolls the shop list to the entry of a given hero type, then switches the custom menu into its
 * shop state.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.CharacterStore;

/// <summary>
/// Contains general methods for auto scrolling shop
/// </summary>
internal class CustomAutoScroller
{
    internal void CustomScrollPosition(HeroType type, ScrollPositionController scroll, StoreCharacters store, CustomMenu.CustomMenuManager customMenuManager)
    {
        if (scroll == null)
        {
            // Falls back to the first ScrollPositionController found in the loaded scenes when
            // none was passed in.
            scroll = MonoBehaviour.FindObjectOfType<ScrollPositionController>();
        }

        // Finds the position in the store list of the first entry whose data has the requested
        // characterType.
        int indexToSet = store.maker.all.IndexOf(store.maker.all.Find(a => a.GetData().characterType == type));

        scroll.SetScrollPosition(indexToSet);

        customMenuManager.TurnForShopOn();
    }
}
