namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Additional information surrounding the status of initialization.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The incoming status code indicates successful initialization has occurred.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The incoming status code indicates version update is required.
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// The incoming status code indicates that an internal error occurred.
        /// </summary>
        InternalError = 2
    }
}
