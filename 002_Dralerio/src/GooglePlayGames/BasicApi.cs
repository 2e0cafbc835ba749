/*
 * Shared Play Games delegates and enums: a progress-report callback, data-source and gravity
 * options, event visibility, nearby-initialization results, and saved-game conflict strategies
 * with request and UI statuses. Every enum here gives its members explicit values, so reordering
 * members does not change their numbers.
 */
using System;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.Video;

namespace GooglePlayGames {
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
namespace GooglePlayGames.BasicApi {
    public enum DataSource {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
    /// <summary>
    /// The values are not sequential, so use them by name and never as indexes or counts.
    /// </summary>
    public enum Gravity {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
namespace GooglePlayGames.BasicApi.Events {
    public enum EventVisibility {
        Hidden = 1,
        Revealed = 2,
    }
}
namespace GooglePlayGames.BasicApi.Multiplayer {
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace GooglePlayGames.BasicApi.Nearby {
    public enum InitializationStatus {
        Success = 0,
        VersionUpdateRequired = 1,
        InternalError = 2,
    }
}
namespace GooglePlayGames.BasicApi.SavedGame {
    /// <summary>
    /// Receives the resolver together with the metadata and bytes of both conflicting versions, so
    /// the handler can compare them before choosing.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
    public enum ConflictResolutionStrategy {
        UseLongestPlaytime = 0,
        UseOriginal = 1,
        UseUnmerged = 2,
        UseManual = 3,
        UseLastKnownGood = 4,
        UseMostRecentlySaved = 5,
    }
    /// <summary>
    /// Success is 1 and every failure is negative, so a sign check separates the two; the default
    /// value 0 matches no member.
    /// </summary>
    public enum SavedGameRequestStatus {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }
    /// <summary>
    /// Both non-error outcomes are positive, while the errors run from -1 to -4.
    /// </summary>
    public enum SelectUIStatus {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }
}
