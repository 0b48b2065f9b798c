namespace GoogleMobileAds.Common
{
    // This interface is required to isolate the platform specific code since the code on Android
    // and iOS are contained in different assemblies.
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Takes the app ID as a plain string; nothing here checks it.
        /// </summary>
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
