/*
 * Rice tutorial events numbered 0 to 3, with CustomerCholoArrived first.
 */
namespace Dralerio.Tutorial {
    public enum RiceTutorialEvent {
        CustomerCholoArrived,
        RicePotBeginsToFill,
        RiceReady,
        CholoGotRice
    }
    
}
