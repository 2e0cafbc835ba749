/*
 * Names the three currencies: Gold (0), Gem (1) and Xp (2).
 */
namespace Dralerio.Component.Currency {
    public enum CurrencyType {
        Gold,
        Gem,
        Xp
    }
}
