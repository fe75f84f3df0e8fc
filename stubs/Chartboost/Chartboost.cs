// Stands in for the Chartboost SDK (ChartboostSDK): caching an interstitial records its location.
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        // Stand-in extra: the locations with a cached interstitial.
        public static readonly HashSet<CBLocation> Cached = new HashSet<CBLocation>();

        public static void cacheInterstitial(CBLocation location)
        {
            Cached.Add(location);
        }
    }
}
