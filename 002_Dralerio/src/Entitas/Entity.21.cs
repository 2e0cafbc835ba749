using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 37 holds the pot; check hasPot before reading.
        /// </summary>
        public PotComponent pot { get { return (PotComponent)GetComponent(37); } }
        public bool hasPot { get { return HasComponent(37); } }

        /// <summary>
        /// Capacity and Remaining are stored as given, with no check that Remaining fits within
        /// Capacity.
        /// </summary>
        public Entity AddPot(int newCapacity, int newRemaining) {
            var Comp = this.CreateComponent<PotComponent>(37);
            Comp.Capacity = newCapacity;
            Comp.Remaining = newRemaining;
            return AddComponent(37, Comp);
        }

        /// <summary>
        /// Each update allocates or pops a new component and pools the old one.
        /// </summary>
        public Entity ReplacePot(int newCapacity, int newRemaining) {
            var Comp = this.CreateComponent<PotComponent>(37);
            Comp.Capacity = newCapacity;
            Comp.Remaining = newRemaining;
            ReplaceComponent(37, Comp);
            return this;
        }

        public Entity RemovePot() {
            return RemoveComponent(37);
        }
    }
}
