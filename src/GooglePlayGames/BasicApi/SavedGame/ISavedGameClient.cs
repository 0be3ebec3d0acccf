/*
 * Saved-game client contract, asynchronous throughout. A save is opened by filename from a chosen
 * data source. The client either lets a strategy settle conflicts or calls a ConflictCallback,
 * with both versions' data optionally prefetched; either way it reports a status with metadata.
 * That metadata then goes to ReadBinaryData for the bytes, or to CommitUpdate with new bytes and a
 * metadata update. The select UI caps the number of saves shown and can offer create and delete
 * options. Delete takes metadata and has no callback.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame {
    public interface ISavedGameClient {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void ShowSelectSavedGameUI(string uiTitle,
                                   uint maxDisplayedSavedGames,
                                   bool showCreateSaveUI,
                                   bool showDeleteSaveUI,
                                   Action<SelectUIStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata,
                          SavedGameMetadataUpdate updateForMetadata,
                          byte[] updatedBinaryData,
                          Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void FetchAllSavedGames(DataSource source,
                                Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        void Delete(ISavedGameMetadata metadata);

    }
}
