/*
 * The game's side of the ads. GlobalController creates it once; it registers itself as Instance.
 * Every video goes through the Android bridge: the callback waits in GGManager.vCallBack, and the
 * bridge answers a watched video with the message videoSuccess to the GGManager object, which runs
 * it. Rewarded videos are always offered; the win and flee videos and the banner are skipped when
 * ads are off (GlobalController.useAds, or NoAds bought), and their callback then runs at once.
 */
using System;
using UnityEngine;

public class AdsModel : ScriptableObject
{
    public static AdsModel Instance;

    private void OnEnable()
    {
        Instance = this;
    }

    private bool UseAds()
    {
        return GlobalController.instance != null && GlobalController.instance.useAds && !PlayerGlobalSettings.Instance.NoAds;
    }

    public void ShowVideoForReward(Action action)
    {
        ShowVideo(action);
    }

    public void ShowUnityWinVideo(Action action)
    {
        if (UseAds())
            ShowVideo(action);
        else
            action();
    }

    public void ShowUnityFleeVideo(Action action)
    {
        if (UseAds())
            ShowVideo(action);
        else
            action();
    }

    public void ShowBanner(bool show)
    {
        if (show && UseAds())
            GGManager.showBannerAds(false);
        else
            GGManager.hideBanner();
    }

    private void ShowVideo(Action action)
    {
        GGManager.Log("AdsModel ShowVideo");
        GGManager.vCallBack = action;
        GGManager.GetInstance();
        AndroidJavaClass jc = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc.CallStatic("mediaLoadVideo");
    }
}
