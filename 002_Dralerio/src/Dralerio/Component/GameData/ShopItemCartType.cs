/*
 * Holds a single cart type, Shop, which is also its default value.
 */
namespace Dralerio.Component.GameData{
    public enum ShopItemCartType {
        Shop
    }
}
