/*
 * Gives an entity a pot state with a Capacity and a Remaining count, stored under
 * GameplayComponentIds.Pot.
 */
using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public PotComponent pot { get { return (PotComponent)GetComponent(GameplayComponentIds.Pot); } }
        public bool hasPot { get { return HasComponent(GameplayComponentIds.Pot); } }

        /// <summary>
        /// Both counts are stored as passed, and nothing here keeps Remaining between zero and
        /// Capacity; (3, 5) is accepted as it is.
        /// </summary>
        public Entity AddPot(int newCapacity, int newRemaining) {
            var Comp = this.CreateComponent<PotComponent>(GameplayComponentIds.Pot);
            Comp.Capacity = newCapacity;
            Comp.Remaining = newRemaining;
            return AddComponent(GameplayComponentIds.Pot, Comp);
        }

        /// <summary>
        /// Replace writes both counts, so lowering Remaining needs the current Capacity passed in
        /// again.
        /// </summary>
        public Entity ReplacePot(int newCapacity, int newRemaining) {
            var Comp = this.CreateComponent<PotComponent>(GameplayComponentIds.Pot);
            Comp.Capacity = newCapacity;
            Comp.Remaining = newRemaining;
            ReplaceComponent(GameplayComponentIds.Pot, Comp);
            return this;
        }

        public Entity RemovePot() {
            return RemoveComponent(GameplayComponentIds.Pot);
        }
    }
}
