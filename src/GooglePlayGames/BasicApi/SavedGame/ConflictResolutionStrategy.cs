/*
 * Strategies for settling a save conflict when a save is opened with automatic resolution.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public enum ConflictResolutionStrategy : int {
        UseLongestPlaytime = 0,
        UseOriginal = 1,
        UseUnmerged = 2,
        UseManual = 3,
        UseLastKnownGood = 4,
        UseMostRecentlySaved = 5,
    }
}
