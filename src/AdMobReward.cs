/*
 * Loads a rewarded video through the shared RewardBasedVideoAd instance, shows it when ads are
 * enabled and it has loaded, and grants the reward chosen by the `reward` field once the ad closes
 * after a rewarded event. The AdClosed setter is the hub: setting it to true runs GetReward and
 * then requests the next ad. HandleOnAdRewarded and HandleOnAdClosed are attached only by
 * SubscribeEvents, so outside the editor nothing is granted until that has been called. GetReward
 * detaches them again after a grant.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobReward : SymeFen.AdMobBase
{
    public rewardType reward = rewardType.none;
    RewardBasedVideoAd rewardBasedVideo;
    bool adRewarded;
    bool adClosed;
    public enum rewardType { none, nitro, car, challenge }

    public bool AdClosed
    {
        get => adClosed;
        set
        {
            // Setting true is consumed at once. The flag is cleared before GetReward and
            // RequestAdd run, so the getter reads false afterwards and the next close can trigger
            // again.
            adClosed = value;
            if (adClosed)
            {
                adClosed = false;
                GetReward();
                RequestAdd();
            }
        }
    }

    void Awake()
    {
        RequestAdd();
    }
    public override void RequestAdd()
    {
        AdMobDataID = adMobData.androidID;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
            .Build();

        rewardBasedVideo.LoadAd(request, AdMobDataID);
    }

    public override void ShowAdd()
    {
        if (globalVariables.adMobEnabled)
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
                Debug.Log("Showing " + adMobData.name);
                if (Application.isEditor)
                {
                    // The editor gets no ad callbacks, so both are faked here. adRewarded must be
                    // set first because the AdClosed setter calls GetReward, which returns early
                    // while it is false.
                    adRewarded = true;
                    AdClosed = true;
                }
            }
            else
            {
                Debug.Log(adMobData.name + " not loaded");
            }
        }
    }

    void HandleOnAdRewarded(object sender, Reward args)
    {
        adRewarded = true;
    }
    void HandleOnAdClosed(object sender, EventArgs args)
    {
        AdClosed = true;
    }
    void GetReward()
    {
        // A close with no rewarded event before it grants nothing and leaves the handlers
        // attached.
        if (!adRewarded)
            return;
        if (reward == rewardType.car)
        {
            globalVariables.videosForCars++;
            GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
            FindObjectOfType<menuSelect>().reFreshCars();
        }
        else if (reward == rewardType.challenge)
        {
            globalVariables.videosForChallenges++;
            GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
            GameObject.Find("System").GetComponent<menuSelect>().minigamesShowUnlocked();
        }
        else if (reward == rewardType.nitro)
        {
            // Nitro is set to full (100), not added to.
            globalVariables.nitro = 100;
            GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
        }
        // Cleared so a later close without a new rewarded event cannot grant the same reward
        // twice.
        adRewarded = false;
        UnsubscribeEvents();
    }
    public void SubscribeEvents()
    {
        rewardBasedVideo.OnAdRewarded += HandleOnAdRewarded;
        rewardBasedVideo.OnAdClosed += HandleOnAdClosed;
    }
    public void UnsubscribeEvents()
    {
        rewardBasedVideo.OnAdRewarded -= HandleOnAdRewarded;
        rewardBasedVideo.OnAdClosed -= HandleOnAdClosed;
    }
}
