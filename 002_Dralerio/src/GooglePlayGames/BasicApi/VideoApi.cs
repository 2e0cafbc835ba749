/*
 * Video quality levels and capture modes; Unknown is -1 in both, so the default value 0 is SD or
 * File.
 */
namespace GooglePlayGames.BasicApi {
    public enum VideoQualityLevel {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3,
    }

    public enum VideoCaptureMode {
        Unknown = -1,
        File = 0,
        Stream = 1,
    }
}
