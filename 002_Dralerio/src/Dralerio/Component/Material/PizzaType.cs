/*
 * Pizza shapes with None at 0, so an unset field means no pizza.
 */
namespace Dralerio.Component.Material {
    public enum PizzaType {
        None,
        Round,
        Square
    }
}
