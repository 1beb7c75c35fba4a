namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Ad position. These values indicate where on the screen the ad will be
    /// placed when it is shown.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The explicit numbers keep each position's value fixed if members are added or reordered.
        /// </summary>
        Top = 0, Bottom = 1, TopLeft = 2, TopRight = 3, BottomLeft = 4, BottomRight = 5, Center = 6
    }
}
