/*
 * Holds the static definition of one stage. This covers its gold and gem unlock costs, minimum
 * player level, levels keyed by string id, and the kitchen upgrade list. It also holds the
 * aggregate interior stat, the interior, equipment and food upgradables keyed by id, and the
 * tasks.
 */
using System.Collections.Generic;

namespace Dralerio.Component.GameData
{
    public class Stage
    {
        public int Index;
        public string Id;
        public string Name;
        public int UnlockGold;
        public int UnlockGem;
        public int MinPlayerLevel;
        public int RemindUnlockedLevel;
        public string Description;

        public Dictionary<string, Level> Levels;
        
        public List<KitchenUpgrade> KitchenUpgradeOrders;

        public InteriorStat AggregateInteriorStat;
        
        public Dictionary<string,Upgradable> InteriorUpgradables;
        public Dictionary<string, Upgradable> EquipmentUpgradables;
        public Dictionary<string, Upgradable> FoodUpgradables;

        // These are placeholders for tasks in stage.
        public Dictionary<string, Task> Tasks;
    }
}
