/*
 * Writes and reads the DailyAsset through LoadManager's binary helpers, using the file name and
 * folder from DailyPath.
 */
using SOLID.Daily.Path;
using UnityEngine;
using DailyReward;

namespace SOLID.Daily
{
    class DailySaveAndLoad : DailyPath
    {
        internal DailyAsset Save(DailyAsset data)
        {
            // The fields are copied out before the variable is rebound to a new instance.
            var _dNextGiftIndex   = data.dailyNextGiftIndex; 
            var _dLastGiftTime    = data.dailyLastGiftTime;

            var _rNextTimeIndex   = data.rouletteNextTimeIndex;
            var _rCurrentTimeInd  = data.rouletteCurrentTimeIndex;
            var _rLastGiftTime    = data.rouletteLastGiftTime;

            // The asset written and returned is a fresh instance carrying the copied values, so
            // callers must keep the returned object.
            data = ScriptableObject.CreateInstance<DailyAsset>();

            data.name = FileName();

            data.dailyNextGiftIndex = _dNextGiftIndex;
            data.dailyLastGiftTime  = _dLastGiftTime;        

            data.rouletteNextTimeIndex    = _rNextTimeIndex;
            data.rouletteCurrentTimeIndex = _rCurrentTimeInd;
            data.rouletteLastGiftTime     = _rLastGiftTime;

            LoadManager.SaveBinary(data, FileName(), Folder());

            data.hideFlags = HideFlags.HideAndDontSave;

            return data;
        }

        internal DailyAsset Load()
        {
            DailyAsset data = ScriptableObject.CreateInstance<DailyAsset>();

            data.name = FileName();

            // The object LoadBinary returns replaces the instance created above.
            data = LoadManager.LoadBinary(data, FileName(), Folder());

            // The hide flags go on the loaded object, after it replaces the first instance.
            data.hideFlags = HideFlags.HideAndDontSave;

            return data;
        }
    }
}
