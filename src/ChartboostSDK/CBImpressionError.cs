namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal = 0,
        InternetUnavailable = 1,
        TooManyConnections = 2,
        WrongOrientation = 3,
        FirstSessionInterstitialsDisabled = 4,
        NetworkFailure = 5,
        NoAdFound = 6,
        /// <summary>
        /// Values are explicit and skip 7, so never renumber them.
        /// </summary>
        ImpressionAlreadyVisible = 8,
        NoHostActivity = 9,
        UserCancellation = 10,
    }
}
