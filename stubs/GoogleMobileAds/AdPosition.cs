// Stands in for the Google Mobile Ads SDK (GoogleMobileAds.Api): the banner positions the game names.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }
}
