/*
 * Read-only view of a save: open flag, filename, description, cover image URL, playtime and last
 * modification time.
 */
using System;

namespace GooglePlayGames.BasicApi.SavedGame {
    public interface ISavedGameMetadata {
        bool IsOpen { get; }

        string Filename { get; }

        string Description { get; }

        string CoverImageURL { get; }

        TimeSpan TotalTimePlayed { get; }

        DateTime LastModifiedTimestamp { get; }

    }
}
