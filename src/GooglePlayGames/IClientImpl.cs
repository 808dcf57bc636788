namespace GooglePlayGames
{
    /// <summary>
    /// Platform specific client implementation.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Each platform supplies its own native configuration and token client here.
        /// </summary>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(bool reset);
    }
}
