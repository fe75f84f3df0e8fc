/*
 * Saves and loads the daily gift record, each time through a new hidden DailyGiftSave instance.
 * The save copies over the name, gift index and last gift time. The load carries over only the
 * name. Both return whatever LoadManager gives back.
 */
using UnityEngine;

namespace DailyReward
{
    internal static class SaveAndLoad
    {

    	internal static DailyGiftSave SaveGiftScript(DailyGiftSave data)
    	{
    		var path = Paths.DailyGift();
    		var name = data.name;
    		var nextGiftID = data.nextGiftID;
    		var lastGiftTime = data.lastGiftTime;
    		// The old instance is replaced, so callers must use the returned object instead of the
    		// one they passed in.
    		data = ScriptableObject.CreateInstance<DailyGiftSave>();
    		data.name = name;
    		data.nextGiftID = nextGiftID;
    		data.lastGiftTime = lastGiftTime;
    		data = LoadManager.Save(data, name, path);
    		data.hideFlags = HideFlags.HideAndDontSave;
    		return data;
    	}
    
        internal static DailyGiftSave LoadGiftScript(DailyGiftSave data)
    	{
    		var path = Paths.DailyGift();
    		var name = data.name;
    		data = ScriptableObject.CreateInstance<DailyGiftSave>();
    		data.name = name;
    		data = LoadManager.Load(data, name, path);
    		data.hideFlags = HideFlags.HideAndDontSave;
    		return data;
    	}
	}
}
