/*
 * Cholo tutorial events, with CustomerCholoArrived at 0 through CholoGotKoobideh at 6.
 */
namespace Dralerio.Tutorial {
    public enum CholoTutorialEvent {
        CustomerCholoArrived,
        MealKoobidehSpawned,
        FurnaceBeginsToFill,
        BreadReady,
        CholoGotBread,
        MealKoobidehCooked,
        CholoGotKoobideh
    }
}
