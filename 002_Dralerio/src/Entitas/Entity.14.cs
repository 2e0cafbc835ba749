using Entitas;
using Dralerio.Component.Material.Compound;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 20 holds this component; the getter throws when it is absent.
        /// </summary>
        public FriedMushromComponent friedMushrom { get { return (FriedMushromComponent)GetComponent(20); } }
        public bool hasFriedMushrom { get { return HasComponent(20); } }

        /// <summary>
        /// HasMushroom is set explicitly because pooled instances keep old values.
        /// </summary>
        public Entity AddFriedMushrom(bool newHasMushroom) {
            var Comp = this.CreateComponent<FriedMushromComponent>(20);
            Comp.HasMushroom = newHasMushroom;
            return AddComponent(20, Comp);
        }

        /// <summary>
        /// A replacement always differs by reference, so listeners see a replace even when the
        /// value is unchanged.
        /// </summary>
        public Entity ReplaceFriedMushrom(bool newHasMushroom) {
            var Comp = this.CreateComponent<FriedMushromComponent>(20);
            Comp.HasMushroom = newHasMushroom;
            ReplaceComponent(20, Comp);
            return this;
        }

        public Entity RemoveFriedMushrom() {
            return RemoveComponent(20);
        }
    }
}
