/*
 * Dressing kinds with None at 0, so an unset field means no dressing.
 */
namespace Dralerio.Component.Material {
    public enum DressingType {
        None,
        Cream,
        Chocolate
    }
}
