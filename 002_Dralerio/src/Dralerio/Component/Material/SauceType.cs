/*
 * Sauce kinds with None at 0, so an unset field means no sauce.
 */
namespace Dralerio.Component.Material {
    public enum SauceType {
        None,
        Ketchup,
        Khardal
    }
}
