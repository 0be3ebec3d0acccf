/*
 * Per-platform hooks: token client creation, platform configuration built from client settings,
 * popup gravity, and player stats fetched through a native client pointer and delivered as a
 * status plus stats. ReportProgress reports progress for an id and returns success through a
 * callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Video;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames {
    internal interface IClientImpl {
        TokenClient CreateTokenClient(bool reset);

        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
