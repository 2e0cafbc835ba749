/*
 * Four consumables, Samosas at 0 through GarlicBread at 3; there is no None member, so an unset
 * field reads as Samosas.
 */
namespace Dralerio.Component.Material {
    public enum ConsumableType {
        Samosas,
        Salad,
        Granada,
        GarlicBread
    }
}
