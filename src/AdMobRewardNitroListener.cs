/*
 * Requests a nitro rewarded video on Start, shows it as soon as it reports loaded, and turns the
 * rewarded callback into AdMobRewardManager.GetReward(2). Handlers on the shared
 * RewardBasedVideoAd instance are attached in Start and detached in OnDestroy. All of them log,
 * but only the rewarded and closed handlers act. Closing the ad unloads scene 30, the scene
 * GetReward(2) also unloads. In the editor, Update grants the reward directly instead of showing
 * anything.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdMobRewardNitroListener : MonoBehaviour
{
    RewardBasedVideoAd rewardNitroBasedVideo;
    public SymeFen.AdMbobDataSO rewardData;
    bool nitroIsLoaded;

    public void Start()
    {
        //Get instance
        rewardNitroBasedVideo = RewardBasedVideoAd.Instance;
        //Attach the nitro event handlers to nitro events

        rewardNitroBasedVideo.OnAdLoaded += HandlerewardNitroBasedVideoLoaded;
        rewardNitroBasedVideo.OnAdFailedToLoad += HandlerewardNitroBasedVideoFailedToLoad;
        rewardNitroBasedVideo.OnAdOpening += HandlerewardNitroBasedVideoOpened;
        rewardNitroBasedVideo.OnAdStarted += HandlerewardNitroBasedVideoStarted;
        rewardNitroBasedVideo.OnAdRewarded += HandlerewardNitroBasedVideoRewarded;
        rewardNitroBasedVideo.OnAdClosed += HandlerewardNitroBasedVideoClosed;
        rewardNitroBasedVideo.OnAdLeavingApplication += HandlerewardNitroBasedVideoLeftApplication;

        // Called after subscribing, so the loaded or failed callbacks of this request reach the
        // handlers.
        RequestrewardNitroBasedVideo();
    }

    private void OnDestroy()
    {
        rewardNitroBasedVideo.OnAdLoaded -= HandlerewardNitroBasedVideoLoaded;
        rewardNitroBasedVideo.OnAdFailedToLoad -= HandlerewardNitroBasedVideoFailedToLoad;
        rewardNitroBasedVideo.OnAdOpening -= HandlerewardNitroBasedVideoOpened;
        rewardNitroBasedVideo.OnAdStarted -= HandlerewardNitroBasedVideoStarted;
        rewardNitroBasedVideo.OnAdRewarded -= HandlerewardNitroBasedVideoRewarded;
        rewardNitroBasedVideo.OnAdClosed -= HandlerewardNitroBasedVideoClosed;
        rewardNitroBasedVideo.OnAdLeavingApplication -= HandlerewardNitroBasedVideoLeftApplication;
    }

    private void RequestrewardNitroBasedVideo()
    {
        string adUnitId = rewardData.androidID;

        AdRequest request = new AdRequest.Builder().Build();
        rewardNitroBasedVideo.LoadAd(request, adUnitId);
        // Set right after LoadAd, before the load completes. It means a request is pending, not
        // that an ad is ready; Update checks IsLoaded for readiness.
        nitroIsLoaded = true;
    }

    void Update()
    {
        // Both conditions are needed. The latch is cleared on the first match, so each request
        // shows at most one ad even though IsLoaded stays true.
        if (rewardNitroBasedVideo.IsLoaded() && nitroIsLoaded)
        {
            nitroIsLoaded = false;
            // The editor cannot display the video, so the reward is granted straight away.
            if (Application.isEditor)
            {
                ListenNitroReward();
            }
            else
            {
                rewardNitroBasedVideo.Show();
            }
        }

    }

    public void HandlerewardNitroBasedVideoLoaded(object sender, EventArgs args)
    {
        print("Nitro event loaded");
    }
    public void HandlerewardNitroBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Nitro event failed to load");
    }
    public void HandlerewardNitroBasedVideoOpened(object sender, EventArgs args)
    {
        print("Nitro event opened");
    }
    public void HandlerewardNitroBasedVideoStarted(object sender, EventArgs args)
    {
        print("Nitro event started");
    }
    public void HandlerewardNitroBasedVideoClosed(object sender, EventArgs args)
    {
        print("Nitro event closed");
        // Unloads scene 30, which this listener's loader scene is loaded as by
        // AdMobRewardManager.CallNitroReward.
        CloseLoadingPanel();
    }
    public void HandlerewardNitroBasedVideoRewarded(object sender, Reward args)
    {
        print("Nitro event rewarded");

        ListenNitroReward();
    }
    public void HandlerewardNitroBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("Nitro event left application");
    }
    public void ListenNitroReward()
    {
        // Depends on AdMobRewardManager.instance having been set by that manager's Awake; with no
        // manager in a loaded scene this reference is null.
        AdMobRewardManager.instance.GetReward(2);
    }
    public void CloseLoadingPanel()
    {
        SceneManager.UnloadSceneAsync(30);
    }
}
