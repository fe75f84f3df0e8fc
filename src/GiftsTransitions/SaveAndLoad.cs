/*
 * Saves and loads the roulette cooldown as JSON under Paths.RouletteTimeAssetPath(), in a file
 * named after the asset (name + ".json").
 */
using UnityEngine;

namespace GiftsTransitions
{
    /// <summary>
    /// Each method swaps the passed asset for a new hidden instance with the same name, so callers
    /// must keep the returned object.
    /// </summary>
    internal static class SaveAndLoad
    {
        internal static RoulletteTimeAsset SaveGiftScript(RoulletteTimeAsset data)
        {
            var path = Paths.RouletteTimeAssetPath();
            var name = data.name;
            var nextID = data.nextID;
            var currentUsedTimeID = data.currentUsedTimeID;
            var lastGiftTime = data.lastGiftTime;
            // The fields are copied into locals first because from here data points to the new,
            // empty instance.
            data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
            data.name = name;
            data.nextID = nextID;
            data.currentUsedTimeID = currentUsedTimeID;
            data.lastGiftTime = lastGiftTime;
            data = LoadManager.Save(data, name, path);
            // Hides the instance and keeps Unity from saving or unloading it.
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }

        internal static RoulletteTimeAsset LoadGiftScript(RoulletteTimeAsset data)
        {
            var path = Paths.RouletteTimeAssetPath();
            var name = data.name;
            // Only the name carries over; it picks the file that supplies the other fields.
            data = ScriptableObject.CreateInstance<RoulletteTimeAsset>();
            data.name = name;
            data = LoadManager.Load(data, name, path);
            data.hideFlags = HideFlags.HideAndDontSave;
            return data;
        }
    }
}
