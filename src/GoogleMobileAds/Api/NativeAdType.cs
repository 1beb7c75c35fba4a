namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad options.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so every native ad request uses custom templates.
        /// </summary>
        CustomTemplate
    }
}
