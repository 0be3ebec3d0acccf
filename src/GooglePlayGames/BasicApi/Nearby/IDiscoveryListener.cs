/*
 * Callbacks for when a nearby endpoint is discovered or lost.
 */
namespace GooglePlayGames.BasicApi.Nearby {
    public interface IDiscoveryListener {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        void OnEndpointLost(string lostEndpointId);
    }
}
