/*
 * Cake and Ajil tutorial events, numbered 0 (CustomerCakeArrived) to 6 (AjilIsFilling).
 */
namespace Dralerio.Tutorial {
    public enum CakeTutorialEvent {
        CustomerCakeArrived,
        CustomerAjilArrived,
        CakeGhalebSpawned,
        CakeGotBase,
        CakeCooking,
        CakeCooked,
        AjilIsFilling
    }
}
