/*
 * Holds one pashmak kind, Default, whose value 0 is also the enum default.
 */
namespace Dralerio.Component.Material {
    public enum PashmakType {
        Default
    }
}
