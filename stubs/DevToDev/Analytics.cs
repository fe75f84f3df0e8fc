// Stands in for the devtodev analytics SDK (DevToDev.Analytics): a session flag and the active user's
// counters, kept in a dictionary that can be read back; with the log on, each change is written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev.Analytics
{
    public class ActiveUser
    {
        readonly Dictionary<string, long> data = new Dictionary<string, long>();

        // Stand-in extra: the counters.
        public IReadOnlyDictionary<string, long> Data => data;

        // Adds the property with this value if the user does not have it yet.
        public void AppendUserData(string key, int value)
        {
            if (!data.ContainsKey(key))
                data[key] = value;
            Analytics.Log($"AppendUserData {key} = {data[key]}");
        }

        public void Increment(string key, int value)
        {
            data.TryGetValue(key, out long old);
            data[key] = old + value;
            Analytics.Log($"Increment {key} = {data[key]}");
        }
    }

    public static class Analytics
    {
        static bool activeLog;

        // Stand-in extra: whether StartSession was called.
        public static bool SessionStarted { get; private set; }

        public static readonly ActiveUser ActiveUser = new ActiveUser();

        public static void SetActiveLog(bool isActive)
        {
            activeLog = isActive;
        }

        public static void StartSession()
        {
            SessionStarted = true;
            Log("StartSession");
        }

        internal static void Log(string message)
        {
            if (activeLog)
                Debug.Log("[devtodev] " + message);
        }
    }
}
