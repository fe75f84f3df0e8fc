/*
 * Keeps the current DailyAsset and routes saving and loading through DailySaveAndLoad. CreateAsset
 * writes a default asset when no file exists at loader.Path() and then loads from disk. Save and
 * Load each replace the held asset with the instance the loader returns.
 */
using SOLID.Daily.Path;
using UnityEngine;

namespace SOLID.Daily
{
    public class DailyAssetManager
    {
        [SerializeField, HideInInspector]
        DailyAsset asset;

        DailySaveAndLoad loader = new DailySaveAndLoad();

        internal void CreateAsset()
        {
            asset = ScriptableObject.CreateInstance<DailyAsset>();

            asset.name = loader.FileName();
            asset.hideFlags = HideFlags.HideAndDontSave;

            if (!System.IO.File.Exists(loader.Path()))
            {
                asset = loader.Save(asset);
            }

            asset = loader.Load();
        }

        internal DailyAsset Save()
        {
            asset = loader.Save(asset);

            return asset;
        }

        internal DailyAsset Load()
        {
            asset = loader.Load();

            return asset;
        }
    }
}
