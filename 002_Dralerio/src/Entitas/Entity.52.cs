using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 36 holds the event; check hasPlaceInWarmerEvent first.
        /// </summary>
        public PlaceInWarmerEvent placeInWarmerEvent { get { return (PlaceInWarmerEvent)GetComponent(36); } }
        public bool hasPlaceInWarmerEvent { get { return HasComponent(36); } }

        /// <summary>
        /// The warmer comes first here, unlike the stove event, which takes the cookable first.
        /// </summary>
        public Entity AddPlaceInWarmerEvent(Entity newWarmer, Entity newWarmableEntity) {
            var Comp = this.CreateComponent<PlaceInWarmerEvent>(36);
            Comp.Warmer = newWarmer;
            Comp.WarmableEntity = newWarmableEntity;
            return AddComponent(36, Comp);
        }

        /// <summary>
        /// The previous event is pooled after the replace event.
        /// </summary>
        public Entity ReplacePlaceInWarmerEvent(Entity newWarmer, Entity newWarmableEntity) {
            var Comp = this.CreateComponent<PlaceInWarmerEvent>(36);
            Comp.Warmer = newWarmer;
            Comp.WarmableEntity = newWarmableEntity;
            ReplaceComponent(36, Comp);
            return this;
        }

        public Entity RemovePlaceInWarmerEvent() {
            return RemoveComponent(36);
        }
    }
}
