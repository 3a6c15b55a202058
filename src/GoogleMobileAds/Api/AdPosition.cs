namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Enum that represents the position of a BannerView on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
		///     Constant representing the top of the screen.
        /// </summary>
        Top,

        /// <summary>
		///     Constant representing the bottom of the screen.
        /// </summary>
        Bottom
    }
}
