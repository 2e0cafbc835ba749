/*
 * Meal kinds with None at 0, so an unset field means no meal.
 */
namespace Dralerio.Component.Material {
    public enum MealType {
        None,
        Dralerio,
        Burger,
        Hotdog,
        Koobideh,
        Barg,
        Jooj
    }
}
