/*
 * One kitchen upgrade entry: its order position, upgrade type and id.
 */
namespace Dralerio.Component.GameData
{
    public class KitchenUpgrade
    {
        public int Order;
        public KitchenUpgradeType Type;
        public string Id;
    }
}
