using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // This interface is required to isolate the platform specific code since the code on Android
    // and iOS are contained in different assemblies.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        /// <summary>
        /// Returns raw image bytes, which the caller must decode itself, e.g. into a texture.
        /// </summary>
        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
