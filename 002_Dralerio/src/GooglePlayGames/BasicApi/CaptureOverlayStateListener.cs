namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Values jump from -1 to 1: 0 is not a member, so default(VideoCaptureOverlayState) names no
    /// state. Unknown is -1, as in the video enums. This enum sits in BasicApi while its listener
    /// is in BasicApi.Video, so listener code needs both namespaces.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Unknown is the value indicated on inital connection, because that happens
        /// before the capture overlay has had a chance to serve a state update to the
        /// game or application.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Shown when the capture overlay is not capturing video. You may use this
        /// as a signal to stop doing something to make room for the overlay.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// Started is always followed by one of STOPPED or DISMISSED. You may use it
        /// as a signal to do something to make room for the overlay while it is shown
        /// and capturing.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Once STOPPED is sent, Google Play games is playing and preparing a video,
        /// then sending a video captured event. As a result, this state should not
        /// normally be used by the application.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// DISMISSED will be sent when the capture overlay is no longer shown, and
        /// indicates that the game should resume its normal state. Normally when a
        /// session is stopped, a DISMISSED state is also sent.
        /// </summary>
        Dismissed = 4,
    }
}

namespace GooglePlayGames.BasicApi.Video{
    /// <summary>
    /// A listener interface for serving capture overlay state updates to the game.
    /// </summary>
    public interface CaptureOverlayStateListener {
        /// <summary>
        /// Callback interface
        /// </summary>
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
