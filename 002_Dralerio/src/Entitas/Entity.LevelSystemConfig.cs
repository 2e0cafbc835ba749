/*
 * Lets an entity carry one level-system configuration under the Gameplay index LevelSystemConfig:
 * an int StaticFirstCustomerSpot and six bool switches. Add and Replace take the seven values in
 * the same positional order and copy them field by field into a newly created component before
 * attaching it. A field added to the component must therefore be threaded through both signatures.
 * Add returns what AddComponent returns and Replace returns this, so both can be chained.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        public LevelSystemConfigComponent levelSystemConfig { get { return (LevelSystemConfigComponent)GetComponent(GameplayComponentIds.LevelSystemConfig); } }
        public bool hasLevelSystemConfig { get { return HasComponent(GameplayComponentIds.LevelSystemConfig); } }

        /// <summary>
        /// Six of the seven arguments are bool, so swapping two switches still compiles; passing
        /// (0, true, false, ...) sets EnableBurnFood true and EnableRegenerators false.
        /// </summary>
        public Entity AddLevelSystemConfig(int newStaticFirstCustomerSpot, bool newEnableBurnFood, bool newEnableRegenerators, bool newEnableOrderTimeElapse, bool newEnableCustomerAdvance, bool newEnableLevelTimeAdvance, bool newEnableInputProcessing) {
            var Comp = this.CreateComponent<LevelSystemConfigComponent>(GameplayComponentIds.LevelSystemConfig);
            Comp.StaticFirstCustomerSpot = newStaticFirstCustomerSpot;
            Comp.EnableBurnFood = newEnableBurnFood;
            Comp.EnableRegenerators = newEnableRegenerators;
            Comp.EnableOrderTimeElapse = newEnableOrderTimeElapse;
            Comp.EnableCustomerAdvance = newEnableCustomerAdvance;
            Comp.EnableLevelTimeAdvance = newEnableLevelTimeAdvance;
            Comp.EnableInputProcessing = newEnableInputProcessing;
            // Every field is assigned before the component is attached, so anything Entitas
            // notifies on add reads the finished values.
            return AddComponent(GameplayComponentIds.LevelSystemConfig, Comp);
        }

        /// <summary>
        /// Replace also works when no config is attached yet, whereas Add expects the index to be
        /// free.
        /// </summary>
        public Entity ReplaceLevelSystemConfig(int newStaticFirstCustomerSpot, bool newEnableBurnFood, bool newEnableRegenerators, bool newEnableOrderTimeElapse, bool newEnableCustomerAdvance, bool newEnableLevelTimeAdvance, bool newEnableInputProcessing) {
            var Comp = this.CreateComponent<LevelSystemConfigComponent>(GameplayComponentIds.LevelSystemConfig);
            Comp.StaticFirstCustomerSpot = newStaticFirstCustomerSpot;
            Comp.EnableBurnFood = newEnableBurnFood;
            Comp.EnableRegenerators = newEnableRegenerators;
            Comp.EnableOrderTimeElapse = newEnableOrderTimeElapse;
            Comp.EnableCustomerAdvance = newEnableCustomerAdvance;
            Comp.EnableLevelTimeAdvance = newEnableLevelTimeAdvance;
            Comp.EnableInputProcessing = newEnableInputProcessing;
            ReplaceComponent(GameplayComponentIds.LevelSystemConfig, Comp);
            return this;
        }

        public Entity RemoveLevelSystemConfig() {
            return RemoveComponent(GameplayComponentIds.LevelSystemConfig);
        }
    }
}
