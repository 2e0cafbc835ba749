/*
 * Records a place-in-warmer event under GameplayComponentIds.PlaceInWarmerEvent as a component
 * naming the warmer entity and the item to be warmed.
 */
using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        public PlaceInWarmerEvent placeInWarmerEvent { get { return (PlaceInWarmerEvent)GetComponent(GameplayComponentIds.PlaceInWarmerEvent); } }
        public bool hasPlaceInWarmerEvent { get { return HasComponent(GameplayComponentIds.PlaceInWarmerEvent); } }

        /// <summary>
        /// The warmer comes first and the warmable item second. Both are Entity, so swapping them
        /// compiles and stores each entity in the other's field.
        /// </summary>
        public Entity AddPlaceInWarmerEvent(Entity newWarmer, Entity newWarmableEntity) {
            var Comp = this.CreateComponent<PlaceInWarmerEvent>(GameplayComponentIds.PlaceInWarmerEvent);
            Comp.Warmer = newWarmer;
            Comp.WarmableEntity = newWarmableEntity;
            return AddComponent(GameplayComponentIds.PlaceInWarmerEvent, Comp);
        }

        /// <summary>
        /// Replace overwrites any pending warmer event on this entity, or adds one if none is
        /// attached.
        /// </summary>
        public Entity ReplacePlaceInWarmerEvent(Entity newWarmer, Entity newWarmableEntity) {
            var Comp = this.CreateComponent<PlaceInWarmerEvent>(GameplayComponentIds.PlaceInWarmerEvent);
            Comp.Warmer = newWarmer;
            Comp.WarmableEntity = newWarmableEntity;
            ReplaceComponent(GameplayComponentIds.PlaceInWarmerEvent, Comp);
            return this;
        }

        public Entity RemovePlaceInWarmerEvent() {
            return RemoveComponent(GameplayComponentIds.PlaceInWarmerEvent);
        }
    }
}
