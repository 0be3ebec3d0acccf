/*
 * Outcomes of the save picker: positive for a pick or a close, negative for errors.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public enum SelectUIStatus : int {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }
}
