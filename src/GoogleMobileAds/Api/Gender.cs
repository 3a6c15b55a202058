namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Enum that represents app user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        ///     Constant representing an unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        ///     Constant representing male gender.
        /// </summary>
        Male,

        /// <summary>
        ///     Constant representing female gender.
        /// </summary>
        Female
    }
}
