/*
 * Plays the menu and the reward scenes through the host and checks that rewarded videos, from
 * RewardBasedVideoAd and from Unity Ads, grant cars, challenges and nitro only when a video was
 * loaded and finished, and that each grant reaches the prefs file. Each test starts from
 * GameTest's fresh engine and prefs file. It reaches the menu or the car page with host commands,
 * then clicks ad buttons or calls the ad components directly. It reads back globalVariables, the
 * loaded scene names and the saved lines.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using SymeFen;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Rewarded videos, the reward scenes, the ad start-up and Unity Ads.</summary>
public class AdsTests : GameTest
{
    /// <summary>
    /// Looked up again on each use, so after a menu reload it gives the new scene's component
    /// rather than a destroyed one.
    /// </summary>
    static menuSelect Menu { get { return Get<menuSelect>("System"); } }

    static string[] Saved(string prefsFile) { return File.ReadAllLines(prefsFile); }

    // The menu's start panel, then the car page of the first locked car (3 with no gold).
    static void CarPage()
    {
        Start("Select_Menu");
        Play("wait 0.05\nmouse\nwait 0.05\nclick cars\nclick next\nclick next\nclick next");
    }

    /// <summary>
    /// Only the first sixteen challenge buttons count. In these tests the count is gold medals plus
    /// challenge videos plus one: two gold medals give 3, and a video makes it 4.
    /// </summary>
    static int OpenChallenges() { return Menu.botonesMenuChallenges.Take(16).Count(b => b.GetComponent<Button>().interactable); }

    [Fact]
    public void VideosUnlockACarAndAChallenge()
    {
        globalVariables.medals[1, 0, 0] = 3;
        globalVariables.medals[1, 0, 1] = 3;
        CarPage();
        // Two gold medals move the last open car from 2 to 4, so two more clicks past car 3 land
        // on car 5, the first locked one.
        Play("click next\nclick next");
        Assert.True(Obj("lockImage").activeSelf);
        Play("click buttonVideo4Car");
        Assert.Equal(1, globalVariables.videosForCars);
        Assert.False(Obj("lockImage").activeSelf || Obj("buttonVideo4Car").activeSelf);
        Assert.Contains("int videos4Cars 1", Saved(prefsFile));
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
        Play("click back\nclick challenges");
        // Two gold medals open 3 challenges, and the challenge video below opens the fourth.
        Assert.Equal(3, OpenChallenges());
        Play("click buttonVideo4Challenge");
        Assert.Equal(4, OpenChallenges());
        Assert.Contains("int videos4Challenges 1", Saved(prefsFile));
    }

    [Fact]
    public void NitroSceneAndRewardScenes()
    {
        Start("Select_Menu");
        Play("wait 0.05\nmouse\nwait 0.05\nclick buttonVideoNitro");
        // The nitro button loads rewardNitro on top of the menu. Within 0.05 s it has granted 100
        // nitro, saved it and unloaded itself.
        Assert.Equal(new[] { "Select_Menu", "rewardNitro" }, Scenes());
        Wait(0.05f);
        Assert.Equal(100f, globalVariables.nitro);
        Assert.Contains("float nitro 100", Saved(prefsFile));
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        AdMobRewardManager.instance.CallCarReward();
        // The car reward scene keeps its exit button hidden through 6.9 s and shows it by 7.1 s.
        // Clicking it unloads only that scene.
        Wait(6.9f);
        Assert.False(Obj("exitButton").activeSelf);
        Wait(0.2f);
        Play("click exitButton");
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        AdMobRewardManager.instance.CallChallengeReward();
        Assert.Equal(new[] { "Select_Menu", "rewardChallenge" }, Scenes());
    }

    [Fact]
    public void AdsStartOnceAndSurviveTheMenuReload()
    {
        MobileAds.Initialized.Clear();
        Start("Logo");
        Wait(2.5f);
        AdMobManager first = AdMobManager.instance;
        // Reset all followed by yes reloads the menu. A single start with the test app data, and
        // the same AdMobManager on the only object of that name, show the manager outlives that
        // load and isn't started twice.
        Play("mouse\nwait 0.05\nclick options\nclick resetAll\nclick yes\nwait 0.05");
        Assert.Equal(new[] { "test-appData" }, MobileAds.Initialized);
        Assert.Same(first, AdMobManager.instance);
        Assert.Same(first.gameObject, EngineLoop.Objects.Single(go => go.name == "AdMobManager"));
    }

    [Fact]
    public void UnityAdsVideoGrantsOnlyWhenFinished()
    {
        CarPage();
        Advertisement.NextResult = ShowResult.Skipped;
        Play("click buttonUnityAdsVideo");
        Advertisement.NextResult = ShowResult.Failed;
        Play("click buttonUnityAdsVideo");
        Assert.Equal(0, globalVariables.videosForCars);
        // The third click grants. So the result set before a show applies to that one show, and
        // the next falls back to Finished.
        Play("click buttonUnityAdsVideo");
        Assert.Equal(1, globalVariables.videosForCars);
        Assert.False(Obj("lockImage").activeSelf);
        Assert.Contains("int videos4Cars 1", Saved(prefsFile));
        int shown = Advertisement.ShownCount;
        Get<UnityAdsExample>("System").ShowAd();
        Assert.Equal(shown + 1, Advertisement.ShownCount);
        Assert.Equal(1, globalVariables.videosForCars);
    }

    [Fact]
    public void RewardNeedsALoadedVideoAndAReward()
    {
        CarPage();
        AdMobReward car = Get<AdMobReward>("rewardCar");
        RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
        // This Show uses up the loaded video before any handler is subscribed, so the click that
        // follows finds no video and grants nothing.
        video.Show();
        Play("click buttonVideo4Car");
        Assert.Equal(0, globalVariables.videosForCars);

        // Closed without a reward: nothing, the handlers stay, the next video is requested.
        car.AdClosed = true;
        Assert.Equal(0, globalVariables.videosForCars);
        Assert.True(video.IsLoaded());
        video.Show();
        Assert.Equal(1, globalVariables.videosForCars);

        // After a grant the handlers are gone: another view gives nothing.
        video.Show();
        Assert.Equal(1, globalVariables.videosForCars);
    }

    [Fact]
    public void NitroAndChallengeRewardsOfEveryKind()
    {
        CarPage();
        AdMobReward video = Get<AdMobReward>("rewardCar");
        video.reward = AdMobReward.rewardType.nitro;
        video.SubscribeEvents();
        video.ShowAdd();
        Assert.Equal(100f, globalVariables.nitro);
        Assert.Contains("float nitro 100", Saved(prefsFile));
        UnityAdsExample unityAds = Get<UnityAdsExample>("System");
        globalVariables.nitro = 3;
        unityAds.reward = UnityAdsExample.rewardType.nitro;
        unityAds.ShowRewardedAd();
        Assert.Equal(100f, globalVariables.nitro);
        unityAds.reward = UnityAdsExample.rewardType.challenge;
        unityAds.ShowRewardedAd();
        Assert.Equal(2, OpenChallenges());
        Assert.Contains("int videos4Challenges 1", Saved(prefsFile));
    }

    [Theory]
    [InlineData(0, "rewardCar")]
    [InlineData(1, "rewardChallenge")]
    [InlineData(2, null)]
    [InlineData(3, null)]
    public void GetRewardGrantsClosesAndAlwaysSaves(int index, string scene)
    {
        CarPage();
        globalVariables.nitro = 7;
        // Indices 0 and 1 first load their reward scene so GetReward has one to close. Indices 2
        // and 3 run on the menu alone.
        if (index == 0) AdMobRewardManager.instance.CallCarReward();
        if (index == 1) AdMobRewardManager.instance.CallChallengeReward();
        Assert.Equal(scene != null, Scenes().Contains(scene));
        AdMobRewardManager.instance.GetReward(index);
        Wait(0.05f);
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        // Index 3 matches no reward, so all three values stay as the test set them.
        Assert.Equal((index == 0 ? 1 : 0, index == 1 ? 1 : 0, index == 2 ? 100f : 7f),
            (globalVariables.videosForCars, globalVariables.videosForChallenges, globalVariables.nitro));
        Assert.Contains(index == 2 ? "float nitro 100" : "float nitro 7", Saved(prefsFile));
        // Only the car reward opens car 3, the car on this page, so only then is the select button
        // shown.
        Assert.Equal(index == 0, Obj("select").activeSelf);
    }

    [Theory]
    [InlineData(true, "test-interstitial", 2)]
    [InlineData(true, "", 1)]
    [InlineData(false, "test-interstitial", 1)]
    public void InterstitialAlwaysContinues(bool enabled, string unit, int shows)
    {
        globalVariables.adMobEnabled = enabled;
        int continued = 0;
        Start("Logo");
        // The scene is built by this lambda at build index 50. Loading it outside a frame runs at
        // once, so the component can be fetched on the next line.
        SceneManager.Register(50, "interstitialTest", () =>
        {
            AdMobInterstitial ad = Kit.Obj("interstitial").AddComponent<AdMobInterstitial>();
            ad.adMobData = Kit.Data<AdMbobDataSO>("interstitial", d => d.androidID = unit);
            ad.onAdClosedOrFailedToLoad = new UnityEngine.Events.UnityEvent();
            ad.onAdClosedOrFailedToLoad.AddListener(() => continued++);
        });
        SceneManager.LoadScene("interstitialTest");
        AdMobInterstitial interstitial = Get<AdMobInterstitial>("interstitial");
        // A shown ad is destroyed on close, so the second show goes the not-loaded way.
        for (int i = 0; i < shows; i++) interstitial.ShowAdd();
        // Each show ends in exactly one call of the closed-or-failed event, whether the ad was
        // shown, had no unit or AdMob was off.
        Assert.Equal(shows, continued);
        interstitial.ChangeScene(1);
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
    }
}
