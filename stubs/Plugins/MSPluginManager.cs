// Stand-in for the ad and remote-switches plugin: a banner shows at start, rewarded videos are
// always there and always watched, and the remote switches are plain flags.
using System;
using UnityEngine;

public class MSPluginManager : Singleton<MSPluginManager>
{
    public bool IsBannerAdsShowing { get; private set; }
    public float BannerAdHeight { get; private set; }
    public bool IsSkipLevelOn = true;
    public bool ShowUndoBtn = true;
    public bool IsBallDispenserRemoved;

    void Start()
    {
        IsBannerAdsShowing = true;
        BannerAdHeight = 150f;
        EventManager.DoFireBannerAdsShownEvent(BannerAdHeight);
    }

    public void HideBannerAd()
    {
        IsBannerAdsShowing = false;
        EventManager.DoFireBannerAdsHideEvent();
    }

    public void ShowInterestitialAd()
    {
        Debug.Log("ad: interstitial");
    }

    public bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public void ShowRewardedVideoAd(Action<bool> onVideoClosed)
    {
        Debug.Log("ad: rewarded video watched");
        onVideoClosed(true);
    }
}
