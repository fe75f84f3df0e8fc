/*
 * Builds the save-file location under Unity's persistent data folder: Folder plus FileName gives
 * .../Save/RouletteTimeAsset/DailyAsset.
 */
using UnityEngine;

namespace SOLID.Daily.Path
{
    internal class DailyPath
    {
        #region DailyGiftPath
        internal string Folder() => Application.persistentDataPath + "/Save/RouletteTimeAsset/";
        internal string FileName() => "DailyAsset";
        internal string Path() => Folder() + FileName();
        #endregion
    }
}
