namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Callback fired when a message is received or an endpoint is disconnected.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Invoked when a payload is received from a remote endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data being transferred.</param>
        /// <param name="isReliableMessage">If <c>true</c> is reliable message.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);

        /// <summary>
        /// Invoked when a remote endpoint is disconnected either voluntarily or
        /// involuntarily.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
