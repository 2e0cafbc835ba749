/*
 * Gameplay accessors for StoveComponent, which holds the stove's type, whether it is on, and its
 * preparation and burn times. stove reads it, hasStove tests for it, and Add, Replace and Remove
 * use GameplayComponentIds.Stove.
 */
using Entitas;
using Dralerio.Component.Cooking;

namespace Entitas {
    public partial class Entity {
        public StoveComponent stove { get { return (StoveComponent)GetComponent(GameplayComponentIds.Stove); } }
        public bool hasStove { get { return HasComponent(GameplayComponentIds.Stove); } }

        public Entity AddStove(StoveType newType, bool newIsOn, float newPrepTime, float newBurnTime) {
            var Comp = this.CreateComponent<StoveComponent>(GameplayComponentIds.Stove);
            Comp.Type = newType;
            Comp.IsOn = newIsOn;
            Comp.PrepTime = newPrepTime;
            Comp.BurnTime = newBurnTime;
            return AddComponent(GameplayComponentIds.Stove, Comp);
        }

        public Entity ReplaceStove(StoveType newType, bool newIsOn, float newPrepTime, float newBurnTime) {
            var Comp = this.CreateComponent<StoveComponent>(GameplayComponentIds.Stove);
            // Each replace builds a whole new component, so even turning the stove on or off means
            // passing all four values again. Any unchanged fields must be copied from stove first.
            Comp.Type = newType;
            Comp.IsOn = newIsOn;
            Comp.PrepTime = newPrepTime;
            Comp.BurnTime = newBurnTime;
            ReplaceComponent(GameplayComponentIds.Stove, Comp);
            return this;
        }

        public Entity RemoveStove() {
            return RemoveComponent(GameplayComponentIds.Stove);
        }
    }
}
