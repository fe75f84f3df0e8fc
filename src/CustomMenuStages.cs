/*
 * Stages of the menu tutorial, stored in PlayerGlobalSettings.CustomMenu; stage 5 means the tutorial
 * is over. Plain ints, as the code compares them with that number.
 */
public static class CustomMenuStages
{
    public const int RouletteOne = 1;
    public const int RouletteOneAfterObvolin = 3;
    public const int CoinWalletWindow = 4;
}
