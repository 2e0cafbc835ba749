/*
 * Settles a saved-game conflict either by choosing metadata or by supplying the chosen metadata,
 * an update and new bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame {
    public interface IConflictResolver {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
            SavedGameMetadataUpdate metadataUpdate, byte[] updatedData);
    }
}
