/*
 * Three fruit kinds numbered 0 to 2; the default value is Toot.
 */
namespace Dralerio.Component.Material {
    public enum FruitType {
        Toot, Kivi, Gilas
    }
}
