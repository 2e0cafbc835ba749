/*
 * Enums for tutorial visuals: finger gesture, pointing direction and highlight shape, each with
 * None at 0.
 */
namespace Dralerio.Tutorial {
    public enum FingerAnimation {
        None,
        Tap,
        Drag
    }
    
    public enum TutorialDirection {
        None, Left, Down, Right, Up, DownRight
    }
    
    public enum HighlightType {
        None, Rect, Ellipse
    }
}
