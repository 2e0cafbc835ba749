/*
 * Tells Customer orders (0) apart from Delay orders (1), so an unset field reads as Customer.
 */
namespace Dralerio.Component.GameData{
    public enum OrderType {
        Customer, Delay
    }
}
