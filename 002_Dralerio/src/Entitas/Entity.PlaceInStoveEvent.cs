/*
 * Records a place-in-stove event under GameplayComponentIds.PlaceInStoveEvent as a component
 * holding two entities: the cookable item and the stove.
 */
using Entitas;
using Dralerio.Event.Cooking;

namespace Entitas {
    public partial class Entity {
        public PlaceInStoveEvent placeInStoveEvent { get { return (PlaceInStoveEvent)GetComponent(GameplayComponentIds.PlaceInStoveEvent); } }
        public bool hasPlaceInStoveEvent { get { return HasComponent(GameplayComponentIds.PlaceInStoveEvent); } }

        /// <summary>
        /// The cookable entity comes first and the stove second, the reverse of the warmer event,
        /// where the warmer leads. Both parameters are Entity, so a swap compiles.
        /// </summary>
        public Entity AddPlaceInStoveEvent(Entity newCookableEntity, Entity newStoveEntity) {
            var Comp = this.CreateComponent<PlaceInStoveEvent>(GameplayComponentIds.PlaceInStoveEvent);
            Comp.CookableEntity = newCookableEntity;
            Comp.StoveEntity = newStoveEntity;
            return AddComponent(GameplayComponentIds.PlaceInStoveEvent, Comp);
        }

        public Entity ReplacePlaceInStoveEvent(Entity newCookableEntity, Entity newStoveEntity) {
            var Comp = this.CreateComponent<PlaceInStoveEvent>(GameplayComponentIds.PlaceInStoveEvent);
            Comp.CookableEntity = newCookableEntity;
            Comp.StoveEntity = newStoveEntity;
            ReplaceComponent(GameplayComponentIds.PlaceInStoveEvent, Comp);
            return this;
        }

        /// <summary>
        /// Removing the event leaves both referenced entities untouched.
        /// </summary>
        public Entity RemovePlaceInStoveEvent() {
            return RemoveComponent(GameplayComponentIds.PlaceInStoveEvent);
        }
    }
}
