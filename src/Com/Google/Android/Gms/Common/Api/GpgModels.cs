/*
 * Mirrors Java Play Services types as C# interfaces. Every Result exposes a status, and callbacks
 * are typed to a Result. Stats.loadPlayerStats hands back a pending result whose payload carries
 * the player stats.
 */
namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {
        Status getStatus();
    }

    public interface ResultCallback<R> where R : Result {
        void onResult(R result);
    }
}

namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats_LoadPlayerStatsResult : 
        Com.Google.Android.Gms.Common.Api.Result {
        PlayerStats getPlayerStats();
    }

    public interface Stats {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject>
            loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
    }
}
