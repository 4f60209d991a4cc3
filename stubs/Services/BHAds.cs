// Stands in for the BH ads plugin: no ads here, a video shows only when a test set
// TestVideoAvailable.
using System;
using UnityEngine;

public class BHAds
{
    private static BHAds singleton;
    public static BHAds Singleton => singleton ?? (singleton = new BHAds());

    public bool TestVideoAvailable;
    public bool BannerHidden;

    public void ShowVideoAds(Action success, Action fail)
    {
        Debug.Log("BHAds: video " + (TestVideoAvailable ? "shown" : "not available"));
        if (TestVideoAvailable)
        {
            success();
        }
        else
        {
            fail();
        }
    }

    public void HideBannerAds()
    {
        if (!BannerHidden)
        {
            Debug.Log("BHAds: banner hidden");
        }
        BannerHidden = true;
    }
}
