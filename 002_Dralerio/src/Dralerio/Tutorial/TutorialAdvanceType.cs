/*
 * Tutorial advance kinds numbered 0 to 2, with None as the default.
 */
namespace Dralerio.Tutorial {
    public enum TutorialAdvanceType {
        None,
        Button,
        GameEvent
    }
}
