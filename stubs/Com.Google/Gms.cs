// Stand-in for Google Play Services Java binding types that src/Com only names in signatures.
namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient { }
	public class PendingResult<R> { }
	public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
