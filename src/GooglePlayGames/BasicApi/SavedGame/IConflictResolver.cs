/*
 * Settles a conflict either by choosing one version or by supplying a metadata update and merged
 * bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public interface IConflictResolver {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        void ResolveConflict(
            ISavedGameMetadata chosenMetadata, 
            SavedGameMetadataUpdate metadataUpdate, 
            byte[] updatedData);
    }
}
