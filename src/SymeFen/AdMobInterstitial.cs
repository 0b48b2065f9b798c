/*
 * Loads an interstitial on Awake when ads are enabled. On ShowAdd it either shows the ad or,
 * whenever none can be shown, invokes onAdClosedOrFailedToLoad at once, so the caller's follow-up
 * (such as ChangeScene) still runs. After a real show, the event fires from HandleOnAdClosed
 * instead, which also destroys the ad.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

namespace SymeFen
{
    public class AdMobInterstitial : AdMobBase
    {
        public UnityEngine.Events.UnityEvent onAdClosedOrFailedToLoad;

        InterstitialAd interstitialAd;

        public AdMobInterstitial() { }

        void Awake()
        {
            if (globalVariables.adMobEnabled)
            {
                RequestAdd();
            }
        }
        public override void RequestAdd()
        {
            AdMobDataID = adMobData.androidID;
            // Each request builds a new InterstitialAd, and the close handler is attached to that
            // instance.
            interstitialAd = new InterstitialAd(AdMobDataID);
            interstitialAd.OnAdClosed += HandleOnAdClosed;
            AdRequest request = new AdRequest.Builder()
                .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
                .Build();

            interstitialAd.LoadAd(request);
        }

        public override void ShowAdd()
        {
            if (globalVariables.adMobEnabled)
            {
                if (interstitialAd.IsLoaded())
                {
                    interstitialAd.Show();
                    Debug.Log("Showing " + adMobData.name);
                    // No close callback arrives in the editor, so the follow-up event is invoked
                    // here.
                    if (Application.isEditor)
                    {
                        onAdClosedOrFailedToLoad.Invoke();
                    }
                }
                else
                {
                    onAdClosedOrFailedToLoad.Invoke();
                    Debug.Log(adMobData.name + " not loaded");
                }
            }
            else
            {
                onAdClosedOrFailedToLoad.Invoke();
            }
        }

        public void HandleOnAdClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleAdClosed event received");
            // The destroyed ad is not reloaded here; RequestAdd must run again before another
            // show.
            interstitialAd.Destroy();
            onAdClosedOrFailedToLoad.Invoke();
        }
        public void ChangeScene(int sceneToLoad)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneToLoad);
        }
    }

}
