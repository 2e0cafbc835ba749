/*
 * Names the material categories, from None at 0 to FriedMushroom at 17; several members share
 * their names with the per-category enums beside it, such as SauceType and CholoBase.
 */
namespace Dralerio.Component.Material {
    public enum MaterialType {
        None,
        Sauce,
        Extras,
        Drink,
        Meal,
        Potato,
        Bread,
        CholoBase,
        Consumable,
        Soup,
        CakeBase,
        CakeGhaleb,
        Dressing,
        Fruit,
        Pashmak,
        Ajil,
        PizzaBread
,        FriedMushroom
    }
}
