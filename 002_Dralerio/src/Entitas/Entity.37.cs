using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 3 is also used by clickEvent; the cast fails if that event is stored there.
        /// </summary>
        public LevelSettingComponent levelSetting { get { return (LevelSettingComponent)GetComponent(3); } }
        public bool hasLevelSetting { get { return HasComponent(3); } }

        /// <summary>
        /// Both ids are stored as given, with no lookup or check here.
        /// </summary>
        public Entity AddLevelSetting(string newStageId, string newLevelId) {
            var Comp = this.CreateComponent<LevelSettingComponent>(3);
            Comp.StageId = newStageId;
            Comp.LevelId = newLevelId;
            return AddComponent(3, Comp);
        }

        /// <summary>
        /// The old setting is pooled after listeners see the new ids.
        /// </summary>
        public Entity ReplaceLevelSetting(string newStageId, string newLevelId) {
            var Comp = this.CreateComponent<LevelSettingComponent>(3);
            Comp.StageId = newStageId;
            Comp.LevelId = newLevelId;
            ReplaceComponent(3, Comp);
            return this;
        }

        public Entity RemoveLevelSetting() {
            return RemoveComponent(3);
        }
    }
}
