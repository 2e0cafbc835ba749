namespace Entitas {
    /// <summary>
    /// The game's two pools. Both fields stay null until Kernel assigns them at startup; each pool
    /// is sized by its own Ids table, so Data and Gameplay share index numbers but not entities.
    /// </summary>
    public partial class Pools {
        public static Pool CreateDataPool() {
            return CreatePool("Data", DataComponentIds.TotalComponents, DataComponentIds.componentNames, DataComponentIds.componentTypes);
        }

        public static Pool CreateGameplayPool() {
            return CreatePool("Gameplay", GameplayComponentIds.TotalComponents, GameplayComponentIds.componentNames, GameplayComponentIds.componentTypes);
        }

        public Pool data;
        public Pool gameplay;
    }
}
