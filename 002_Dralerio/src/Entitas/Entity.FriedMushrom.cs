/*
 * Attaches a FriedMushromComponent with a single HasMushroom flag to an entity at the gameplay
 * FriedMushrom index. Add stores a new component, Replace overwrites the flag and returns this
 * entity, and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Material.Compound;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// The cast assumes the FriedMushrom slot holds this component type, so test
        /// hasFriedMushrom first when it may be missing.
        /// </summary>
        public FriedMushromComponent friedMushrom { get { return (FriedMushromComponent)GetComponent(GameplayComponentIds.FriedMushrom); } }
        public bool hasFriedMushrom { get { return HasComponent(GameplayComponentIds.FriedMushrom); } }

        public Entity AddFriedMushrom(bool newHasMushroom) {
            var Comp = this.CreateComponent<FriedMushromComponent>(GameplayComponentIds.FriedMushrom);
            Comp.HasMushroom = newHasMushroom;
            return AddComponent(GameplayComponentIds.FriedMushrom, Comp);
        }

        public Entity ReplaceFriedMushrom(bool newHasMushroom) {
            var Comp = this.CreateComponent<FriedMushromComponent>(GameplayComponentIds.FriedMushrom);
            Comp.HasMushroom = newHasMushroom;
            ReplaceComponent(GameplayComponentIds.FriedMushrom, Comp);
            return this;
        }

        public Entity RemoveFriedMushrom() {
            return RemoveComponent(GameplayComponentIds.FriedMushrom);
        }
    }
}
