/*
 * Splits kitchen upgrades into Food (0) and Equipment (1); an unset field reads as Food.
 */
namespace Dralerio.Component.GameData{
    public enum KitchenUpgradeType {
        Food, Equipment
    }
}
