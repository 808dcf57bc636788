namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// A callback invoked when an endpoint inside discovery state is found or lost.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Invoked when discovery detects an endpoint.
        /// </summary>
        /// <param name="discoveredEndpoint">Describes the found endpoint.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Invoked when discovery loses visibility of an endpoint.
        /// </summary>
        /// <param name="lostEndpointId">The unique identifier of the endpoint
        /// that was lost.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
