namespace GooglePlayGames.BasicApi.Nearby {
    /// <summary>
    /// Endpoints are reported found with full details but lost by id only.
    /// </summary>
    public interface IDiscoveryListener {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        void OnEndpointLost(string lostEndpointId);
    }
    public interface IMessageListener {
        /// <param name="isReliableMessage">If set to <c>true</c>
        /// indicates that this is a reliable message (guaranteed to arrive
        /// and arrive in order). If set to <c>false</c>, indicates that
        /// this is an unreliable message (may be lost, or arrive out of order)
        /// which means it's suitable for frequently-updated game state
        /// data such as player positions.
        /// </param>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);
        /// <summary>
        /// Receives only the endpoint id; no data accompanies a disconnect.
        /// </summary>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
