/*
 * Kinds of placement spot. Root is pinned to -1, so None stays 0, the default, and Pan through
 * FriedMushroom run from 1 to 16.
 */
namespace Dralerio.Component.Placement {
    public enum SpotType {
        Root=-1,
        None,
        Pan,
        Basket,
        Customer,
        Sandwich,
        Fries,
        Drink,
        Manghal,
        Cholo,
        Furnace,
        NoonDooni,
        Soup,
        Cake,
        Ajil,
        Oven,
        Pizza,
        FriedMushroom
    }
}
