/*
 * Placements passed to GGManager.showAD. Placement 1 shows its interstitial on half the calls; the
 * others on every call.
 */
public static class GGAdPlacement
{
    public const int onRoundEnd = 0;
}
