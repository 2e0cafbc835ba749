/*
 * Plain two-float point; as a struct it is copied on assignment and defaults to (0, 0).
 */
namespace Dralerio.Component.Placement {
    public struct Vec2 {
        public float X;
        public float Y;
    }
}
