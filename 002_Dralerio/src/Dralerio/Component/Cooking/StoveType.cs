/*
 * Names the five kinds of stove, numbered 0 (Pan) to 4 (Oven).
 */
namespace Dralerio.Component.Cooking {
    public enum StoveType {
        Pan,
        Basket,
        Manghal,
        Furnace,
        Oven
    }
}
