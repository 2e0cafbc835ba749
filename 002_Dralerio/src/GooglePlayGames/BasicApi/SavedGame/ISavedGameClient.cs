using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame {
    /// <summary>
    /// Every method returns void, so results reach the caller only through callbacks. Delete is the
    /// exception: it takes no callback, so nothing in this interface reports whether a deletion
    /// finished or failed.
    /// </summary>
    public interface ISavedGameClient {
        /// <summary>
        /// Opens a saved game, resolving conflict automatically using the
        /// chosen conflict resolution strategy. If there is no conflict
        /// in the requested saved game, this method still works: it
        /// treats that case as an automatically-resolved conflict and
        /// pretends to resolve it (the conflict resolution strategy
        /// passed to this method won't be used in this case, since no
        /// conflict exists).
        /// </summary>
        /// <param name="filename">Filename of the saved game to open.</param>
        /// <param name="source">Source: where to look for data.</param>
        /// <param name="resolutionStrategy">Conflict resolution strategy
        /// to use to automatically resolve conflicts.</param>
        /// <param name="callback">Callback to invoke when this completes.</param>
        void OpenWithAutomaticConflictResolution(string filename,
            DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus,ISavedGameMetadata> callback);

        /// <summary>
        /// Opens a saved game with a manual conflict resolution policy.
        /// When the request completes, if there is conflict, the conflict
        /// callback will be invoked on the UI thread and you can resolve
        /// it manually.
        /// </summary>
        /// <param name="filename">Filename of the saved game to open.</param>
        /// <param name="source">Source: where to look for data.</param>
        /// <param name="prefetchDataOnConflict">If true, conflict will
        /// be detected BEFORE a conflict exists. That is, if we have a local,
        /// cached version of the saved game that doesn't match the version
        /// on the server, we will report THEN that a conflict was found,
        /// isntead of just going ahead and merging and then having to
        /// look at an updated (and conflict-free) version of the data.
        /// See notes on implementation below.
        /// </param>
        /// <param name="conflictCallback">Conflict callback to invoke on
        /// the UI thread when a conflict needs to be resolved
        /// (the request will not complete until the conflict is resolved).</param>
        /// <param name="completedCallback">Called when the request completes.</param>
        /// 
        /// <remarks>
        /// notes on the implementation of the prefetchDataOnConflict param:
        /// 
        /// In general terms, a saved game might be in more than one state:
        /// locally, on the local device, or remotely, on the server. In practice,
        /// when the user requests to open a saved game, we will advance it from
        /// its local state by automatically fetching its state from the server
        /// and either making local and server match (if they already match,
        /// no action is needed), or creating a merged version that reconciles
        /// both versions (which would result in a conflict being detected at
        /// some point -- either right away, if prefetchDataOnConflict is true,
        /// or after the merging is done and we findd out that the merged
        /// version doesn't match the server version).
        /// </remarks>
        void OpenWithManualConflictResolution(string filename,
            DataSource source, bool prefetchDataOnConflict,
            ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus,ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Displays the select game UI (the platform-provided, pre-built UI
        /// for selecting and creating saved games).
        /// </summary>
        /// <remarks>The callback will be invoked with the selected game
        /// (as an ISavedGameMetadata instance).</remarks>
        /// <param name="uiTitle">Title to use in the UI.</param>
        void ShowSelectSavedGameUI(string uiTitle,
            uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// The bytes come back only through completedCallback, paired with a
        /// SavedGameRequestStatus. Success is 1 and every error code is negative. Within this
        /// interface, metadata to pass here is produced by the Open calls, ShowSelectSavedGameUI,
        /// FetchAllSavedGames and CommitUpdate.
        /// </summary>
        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// The metadata, the metadata update and the new bytes go in one call. The callback hands
        /// back an ISavedGameMetadata with a status where Success is 1 and failures are negative.
        /// </summary>
        void CommitUpdate(ISavedGameMetadata metadata,
            SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all of the player's saved games.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus,
            List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Delete the specified saved game's data from all caches
        /// (on the device and on the server). The storage used by the
        /// specified saved game will be freed. This operation is
        /// IRREVERSIBLE (that is, there is no UNDELETE) so make sure you
        /// really want to delete a saved game before you do it!
        /// </summary>
        /// <param name="metadata">Metadata of the saved game to be deleted.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
