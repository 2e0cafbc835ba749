/*
 * Gives Data-pool entities typed access to a level-setting component made of a stage id and a
 * level id, keyed by DataComponentIds.LevelSetting. Add and Replace each create a new component,
 * fill both ids and then attach it, while Remove drops it.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// The cast reads whatever sits at the LevelSetting index, so check hasLevelSetting first;
        /// Entitas GetComponent throws when that index is empty.
        /// </summary>
        public LevelSettingComponent levelSetting { get { return (LevelSettingComponent)GetComponent(DataComponentIds.LevelSetting); } }
        public bool hasLevelSetting { get { return HasComponent(DataComponentIds.LevelSetting); } }

        public Entity AddLevelSetting(string newStageId, string newLevelId) {
            var Comp = this.CreateComponent<LevelSettingComponent>(DataComponentIds.LevelSetting);
            Comp.StageId = newStageId;
            Comp.LevelId = newLevelId;
            return AddComponent(DataComponentIds.LevelSetting, Comp);
        }

        /// <summary>
        /// Unlike Add, which Entitas rejects when the index is already taken, Replace works whether
        /// or not a setting is present.
        /// </summary>
        public Entity ReplaceLevelSetting(string newStageId, string newLevelId) {
            var Comp = this.CreateComponent<LevelSettingComponent>(DataComponentIds.LevelSetting);
            Comp.StageId = newStageId;
            Comp.LevelId = newLevelId;
            ReplaceComponent(DataComponentIds.LevelSetting, Comp);
            return this;
        }

        public Entity RemoveLevelSetting() {
            return RemoveComponent(DataComponentIds.LevelSetting);
        }
    }
}
