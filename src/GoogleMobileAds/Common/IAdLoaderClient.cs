using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface is required to isolate the platform specific code since the code on Android
    // and iOS are contained in different assemblies.
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// LoadAd returns nothing, so success or failure comes back through the two events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
