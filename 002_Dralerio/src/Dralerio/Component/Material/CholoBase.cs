/*
 * Cholo bases with None at 0, so an unset field means no base.
 */
namespace Dralerio.Component.Material {
    public enum CholoBase {
        None,
        Rice,
        Bread
    }
}
