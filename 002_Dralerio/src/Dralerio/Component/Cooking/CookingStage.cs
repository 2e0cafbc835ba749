/*
 * Lists the stages a cooked item can be in, with None at 0, so an unset field reads as None.
 */
namespace Dralerio.Component.Cooking {
    public enum CookingStage {
        None,
        Raw,
        Cooked,
        Burnt
    }
}
