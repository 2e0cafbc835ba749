/*
 * Customer moods numbered from Happy (0) to Angry (3).
 */
namespace Dralerio.Component.Wave {
    public enum CustomerMood {
        Happy,
        Normal,
        Sad,
        Angry
    }
}
