/*
 * Keeps the analytics controllers on one object that survives scene loads, so game code reaches
 * them through the static instance: devtodev counters and the Facebook controller with its share.
 */
using UnityEngine;

public class AnalyticsModuleManager : MonoBehaviour
{
    public static AnalyticsModuleManager instance;

    public AnalyticsModule.DevToDevController devToDev;
    public AnalyticsModule.FacebookController facebook;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
