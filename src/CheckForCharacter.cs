/*
 * Picks a locked store character the player can afford, trying the souls price first and falling
 * back to the coins price. Each checker first tests the store list with Exists, then uses Find
 * with the same filter, and returns the data of the first match in list order. That match is not
 * necessarily the cheapest. A balance of zero or less makes a checker return null without scanning
 * the list.
 */
using UnityEngine.UI.Extensions.CharacterStore;

internal class CheckForCharacter
{
    internal CharacterObject GetCharacter(int coins, int souls, StoreCharacters store)
    {
        CheckCharactersForSoul checkForSouls = new CheckCharactersForSoul();
        CheckCharactersForCoins checkForCoins = new CheckCharactersForCoins();

        // The souls result wins whenever it is non-null. Coins are only consulted when no
        // soul-priced character qualifies.
        if (checkForSouls.CheckForSouls(souls, store) == null)
        {
            if (checkForCoins.CheckForCoins(coins, store) == null)
            {
                return null;
            }

            return checkForCoins.CheckForCoins(coins, store);
        }
        
        return checkForSouls.CheckForSouls(souls, store);
    }
}

internal class CheckCharactersForSoul
{
    internal CharacterObject CheckForSouls(int souls, StoreCharacters store)
    {
        // Excludes characters that are already unlocked, ad-purchasable, premium, or tied to
        // Facebook or Instagram. Unlike the coins check, special characters are not excluded here.
        if (souls > 0 &&
                   store.maker.all.Exists(a =>
                       a.isUnlocked() == false &&
                       a.storeData.CanBuyForAds() == false &&
                       a.storeData.GetPriceSouls() <= souls &&
                       a.storeData.forFacebook == false &&
                       a.storeData.forInstagram == false &&
                       a.storeData.isPremiumChar == false))
        {
            // Find uses the same conditions as Exists, only reordered, so it returns the element
            // Exists just found.
            return store.maker.all.Find(a =>
                a.isUnlocked() == false &&
                a.storeData.CanBuyForAds() == false &&
                a.storeData.isPremiumChar == false &&
                a.storeData.forFacebook == false &&
                a.storeData.forInstagram == false &&
                a.storeData.GetPriceSouls() <= souls).data;
        }

        return null;
    }
}

internal class CheckCharactersForCoins
{
    internal CharacterObject CheckForCoins(int coins, StoreCharacters store)
    {
        // Uses the same filters as the souls check, plus isSpecial == false, and compares the
        // points price against coins. For example, with coins 500, the first eligible entry priced
        // at 500 or less is returned.
        if (coins > 0 &&
                    store.maker.all.Exists(a =>
                        a.isUnlocked() == false &&
                        a.storeData.CanBuyForAds() == false &&
                        a.data.isSpecial == false &&
                        a.storeData.GetPricePoints() <= coins &&
                        a.storeData.forFacebook == false &&
                        a.storeData.forInstagram == false &&
                        a.storeData.isPremiumChar == false))
        {
            return store.maker.all.Find(a =>
                a.isUnlocked() == false &&
                a.storeData.CanBuyForAds() == false &&
                a.storeData.isPremiumChar == false &&
                a.storeData.forFacebook == false &&
                a.storeData.forInstagram == false &&
                a.data.isSpecial == false &&
                a.storeData.GetPricePoints() <= coins).data;
        }

        return null;
    }
}
