/*
 * Keeps a single persistent manager. The first instance survives scene loads and initializes the
 * Mobile Ads SDK with the app ID from its data asset, while later duplicates destroy their
 * GameObject.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace SymeFen
{
    public class AdMobManager : MonoBehaviour
    {
        public static AdMobManager instance;
        [SerializeField] AdMbobDataSO appData;
        string appID;

        void Awake()
        {

            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
                // The return skips initialization, so the SDK is initialized only by the first
                // instance.
                return;
            }

            DontDestroyOnLoad(instance);
            InitializeAdMob();
        }

        void Start()
        {

        }
        void InitializeAdMob()
        {
            appID = appData.androidID;
            MobileAds.Initialize(appID);
        }
    }

}
