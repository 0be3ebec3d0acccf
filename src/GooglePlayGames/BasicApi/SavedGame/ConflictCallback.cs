/*
 * Invoked on a save conflict with a resolver plus both versions' metadata and data.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
