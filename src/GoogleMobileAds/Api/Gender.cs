namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Ad gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The explicit numbers keep each value fixed if members are added or reordered.
        /// </summary>
        Unknown = 0, Male = 1, Female = 2
    }

}
