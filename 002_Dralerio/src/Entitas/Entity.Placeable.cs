/*
 * Lets an entity record the spot entity it sits on, stored under GameplayComponentIds.Placeable.
 */
using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public PlaceableComponent placeable { get { return (PlaceableComponent)GetComponent(GameplayComponentIds.Placeable); } }
        public bool hasPlaceable { get { return HasComponent(GameplayComponentIds.Placeable); } }

        /// <summary>
        /// Spot is another entity, and nothing here updates that spot's own state, so keeping both
        /// sides in step is up to callers.
        /// </summary>
        public Entity AddPlaceable(Entity newSpot) {
            var Comp = this.CreateComponent<PlaceableComponent>(GameplayComponentIds.Placeable);
            Comp.Spot = newSpot;
            return AddComponent(GameplayComponentIds.Placeable, Comp);
        }

        public Entity ReplacePlaceable(Entity newSpot) {
            var Comp = this.CreateComponent<PlaceableComponent>(GameplayComponentIds.Placeable);
            Comp.Spot = newSpot;
            ReplaceComponent(GameplayComponentIds.Placeable, Comp);
            return this;
        }

        public Entity RemovePlaceable() {
            return RemoveComponent(GameplayComponentIds.Placeable);
        }
    }
}
