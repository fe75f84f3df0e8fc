// Stands in for the phone's vibrator (the Android vibration plugin): this machine has none, so a call
// only prints what it would do.
using UnityEngine;

public static class AndroidVibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("Vibrate " + milliseconds + " ms");
    }

    /// <summary>
    /// pattern alternates pause and vibration lengths in milliseconds; repeat is the index to
    /// repeat from, or -1 for once.
    /// </summary>
    public static void Vibrate(long[] pattern, int repeat)
    {
        Debug.Log("Vibrate pattern " + string.Join(",", pattern) + " repeat " + repeat);
    }
}
