/*
 * Asset that stores ad and app identifiers. Its helpers return the Android IDs and convert the
 * banner start position to the Google Mobile Ads enum.
 */
using UnityEngine;
using GoogleMobileAds.Api;

[CreateAssetMenu()]
public class PublishReferences : ScriptableObject
{
    public enum Positions
    {
        Top,
        Bottom
    }

    public string iOSAppID;

    public string unityAdsID_Android;
    public string unityAdsID_iOS;


    [Space]
    public string androidBannerID;
    public string iOSBannerID;

  
    //Test
    [Space]
    public bool isTest;
    public Positions BannerStartPosition;



    /// <summary>
    /// Any value other than Top or Bottom falls back to AdPosition.Top.
    /// </summary>
    public AdPosition GetBannerPosition()   
    {
        switch (BannerStartPosition)
        {
            case Positions.Top:
                return AdPosition.Top;
            case Positions.Bottom:
                return AdPosition.Bottom;
        }

        return AdPosition.Top;
    }

    public string GetBannerID()
    {
        // When isTest is on, a fixed ID is returned in place of androidBannerID.
        if (isTest)
        {
            return "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        }

        return androidBannerID;
    }

    public string GetUnityID()
    {
        return unityAdsID_Android;
    }

    public string androidAppID()
    {
        return Application.identifier;
    }
}
