/*
 * Gives the persistent-data folder that holds the roulette asset's saved JSON.
 */
using UnityEngine;

namespace GiftsTransitions
{
    internal static class Paths
    {
        internal static string RouletteTimeAssetPath()
        {
            return Application.persistentDataPath + "/Save/RouletteTimeAsset/";
        }
    }
}
