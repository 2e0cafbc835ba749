/*
 * Names the four shop item kinds, with GemPack at 0 through SpecialPack at 3.
 */
namespace Dralerio.Component.GameData{
    public enum ShopItemType {
        GemPack, GoldPack, SpecialPackMini, SpecialPack
    }
}
