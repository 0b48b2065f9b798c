namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Describes a type of native ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Used for custom template ad formats.
        /// </summary>
        CustomTemplate,
    };
}
