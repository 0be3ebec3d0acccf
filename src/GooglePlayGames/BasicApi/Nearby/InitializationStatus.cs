/*
 * Nearby setup result: zero means success, and nonzero values are failures.
 */
namespace GooglePlayGames.BasicApi.Nearby {
    public enum InitializationStatus {
        Success = 0,
        VersionUpdateRequired = 1,
        InternalError = 2,
    }
}
