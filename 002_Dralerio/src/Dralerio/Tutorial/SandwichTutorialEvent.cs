/*
 * Sandwich tutorial events numbered 0 to 10; the blank lines group them but do not change the
 * numbering.
 */
namespace Dralerio.Tutorial {
    public enum SandwichTutorialEvent {
        CustomerDralerioArrived,
        CustomerDrinkArrived,

        MealDralerioSpawned,
        BreadSpawned,
        MealDralerioCooked,

        SandwichGotDralerio,
        OrderDralerioSatisfied,
        OrderDrinkSatisfied,

        PickableGoldDropped,
        PickableGoldPicked,
        DrinkReady
    }
}
