// Stand-in for Google Play Games plugin types that the plugin files in src/GooglePlayGames only name in signatures.
namespace GooglePlayGames
{
	public class TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { }
	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events { public interface IEvent { } }
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}
namespace GooglePlayGames.BasicApi.Nearby { public struct EndpointDetails { } }
namespace GooglePlayGames.BasicApi.SavedGame { public struct SavedGameMetadataUpdate { } }
namespace GooglePlayGames.BasicApi.Video
{
	public class VideoCapabilities { }
	public class VideoCaptureState { }
}
namespace GooglePlayGames.Native.PInvoke { public class PlatformConfiguration { } }
