/*
 * Gives Entity typed access to CookableComponent in the GameplayComponentIds slot, which holds a
 * cooking stage and a float cooked time.
 */
using Entitas;
using Dralerio.Component.Cooking;

namespace Entitas {
    public partial class Entity {
        public CookableComponent cookable { get { return (CookableComponent)GetComponent(GameplayComponentIds.Cookable); } }
        public bool hasCookable { get { return HasComponent(GameplayComponentIds.Cookable); } }

        /// <summary>
        /// CookedTime is stored as given, with no check on its range; a recycled instance gets both
        /// fields rewritten.
        /// </summary>
        public Entity AddCookable(CookingStage newStage, float newCookedTime) {
            var Comp = this.CreateComponent<CookableComponent>(GameplayComponentIds.Cookable);
            Comp.Stage = newStage;
            Comp.CookedTime = newCookedTime;
            return AddComponent(GameplayComponentIds.Cookable, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot with a new instance, so advancing the stage means passing
        /// the cooked time again, for example ReplaceCookable(nextStage, cookable.CookedTime).
        /// </summary>
        public Entity ReplaceCookable(CookingStage newStage, float newCookedTime) {
            var Comp = this.CreateComponent<CookableComponent>(GameplayComponentIds.Cookable);
            Comp.Stage = newStage;
            Comp.CookedTime = newCookedTime;
            ReplaceComponent(GameplayComponentIds.Cookable, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CookableComponent is present.
        /// </summary>
        public Entity RemoveCookable() {
            return RemoveComponent(GameplayComponentIds.Cookable);
        }
    }
}
