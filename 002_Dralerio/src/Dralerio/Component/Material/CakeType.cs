/*
 * Cake kinds with None at 0, so an unset field reads as None.
 */
namespace Dralerio.Component.Material {
    public enum CakeType {
        None,
        Cake,
        Cupcake
    }
}
