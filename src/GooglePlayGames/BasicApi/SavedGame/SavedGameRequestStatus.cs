/*
 * Saved-game request outcomes: only Success is positive, and every error is negative.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public enum SavedGameRequestStatus : int {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }
}
