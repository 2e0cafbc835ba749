using System;

namespace GooglePlayGames.BasicApi.SavedGame {
    /// <summary>
    /// Every member is a getter; changes go through a SavedGameMetadataUpdate passed to
    /// CommitUpdate.
    /// </summary>
    public interface ISavedGameMetadata {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        /// <summary>
        /// Gets the total amount of time played: this gets the combined
        /// value of the times reported by all devices that have modified
        /// this saved game.
        /// </summary>
        TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Gets the last modified timestamp.
        /// </summary>
        DateTime LastModifiedTimestamp { get; }

    }
}
