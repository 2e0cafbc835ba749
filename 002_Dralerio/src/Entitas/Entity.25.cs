using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 34 holds the placement; check hasPlaceable first.
        /// </summary>
        public PlaceableComponent placeable { get { return (PlaceableComponent)GetComponent(34); } }
        public bool hasPlaceable { get { return HasComponent(34); } }

        /// <summary>
        /// Spot is a reference to another entity and is stored as given, null included.
        /// </summary>
        public Entity AddPlaceable(Entity newSpot) {
            var Comp = this.CreateComponent<PlaceableComponent>(34);
            Comp.Spot = newSpot;
            return AddComponent(34, Comp);
        }

        /// <summary>
        /// The old component, still pointing at its spot, goes to the pool until reused.
        /// </summary>
        public Entity ReplacePlaceable(Entity newSpot) {
            var Comp = this.CreateComponent<PlaceableComponent>(34);
            Comp.Spot = newSpot;
            ReplaceComponent(34, Comp);
            return this;
        }

        public Entity RemovePlaceable() {
            return RemoveComponent(34);
        }
    }
}
