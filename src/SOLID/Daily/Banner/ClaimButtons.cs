/*
 * The claim buttons of the SOLID daily banner, a field type of DailyRewardBanner; this unwired
 * rewrite reads no member of it.
 */
using System;

namespace SOLID.Daily.Banner
{
    [Serializable]
    class ClaimButtons
    {
    }
}
