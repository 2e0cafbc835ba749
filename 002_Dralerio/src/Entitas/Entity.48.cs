using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 14 holds the event; check hasDestroyMaterialEvent first.
        /// </summary>
        public DestroyMaterialEvent destroyMaterialEvent { get { return (DestroyMaterialEvent)GetComponent(14); } }
        public bool hasDestroyMaterialEvent { get { return HasComponent(14); } }

        /// <summary>
        /// Stores the target entity only; nothing is destroyed here.
        /// </summary>
        public Entity AddDestroyMaterialEvent(Entity newEntity) {
            var Comp = this.CreateComponent<DestroyMaterialEvent>(14);
            Comp.Entity = newEntity;
            return AddComponent(14, Comp);
        }

        /// <summary>
        /// The old event is pooled after the replace event.
        /// </summary>
        public Entity ReplaceDestroyMaterialEvent(Entity newEntity) {
            var Comp = this.CreateComponent<DestroyMaterialEvent>(14);
            Comp.Entity = newEntity;
            ReplaceComponent(14, Comp);
            return this;
        }

        public Entity RemoveDestroyMaterialEvent() {
            return RemoveComponent(14);
        }
    }
}
