/*
 * Names what currency is spent on, numbered 0 (InteriorUpgrade) to 3 (ConsumableRefill).
 */
namespace Dralerio.Component.Currency {
    public enum CurrencyUsage {
        InteriorUpgrade,
        KitchenUpgrade,
        InteriorFastUpgrade,
        ConsumableRefill
    }
}
