// Stands in for the Chartboost SDK (ChartboostSDK): caching an interstitial prints its location.
using System;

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
        public static void cacheInterstitial(CBLocation location)
        {
            Console.WriteLine("[ads] cache interstitial " + location);
        }
    }
}
