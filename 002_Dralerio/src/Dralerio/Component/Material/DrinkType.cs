/*
 * Three drink kinds with no None member, so an unset field reads as Cola.
 */
namespace Dralerio.Component.Material {
    public enum DrinkType {
        Cola,
        Doogh,
        Sprite
    }
}
