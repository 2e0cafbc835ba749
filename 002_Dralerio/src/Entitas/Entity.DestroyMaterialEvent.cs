/*
 * Lets an entity carry a destroy-material event whose only field names a target entity, held at
 * the gameplay DestroyMaterialEvent index. Add stores a new event, Replace overwrites it and
 * returns this entity, and Remove drops it.
 */
using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        public DestroyMaterialEvent destroyMaterialEvent { get { return (DestroyMaterialEvent)GetComponent(GameplayComponentIds.DestroyMaterialEvent); } }
        public bool hasDestroyMaterialEvent { get { return HasComponent(GameplayComponentIds.DestroyMaterialEvent); } }

        public Entity AddDestroyMaterialEvent(Entity newEntity) {
            var Comp = this.CreateComponent<DestroyMaterialEvent>(GameplayComponentIds.DestroyMaterialEvent);
            // The target is a separate entity reference, so the entity holding the event and the
            // entity it points at can differ.
            Comp.Entity = newEntity;
            return AddComponent(GameplayComponentIds.DestroyMaterialEvent, Comp);
        }

        public Entity ReplaceDestroyMaterialEvent(Entity newEntity) {
            var Comp = this.CreateComponent<DestroyMaterialEvent>(GameplayComponentIds.DestroyMaterialEvent);
            Comp.Entity = newEntity;
            ReplaceComponent(GameplayComponentIds.DestroyMaterialEvent, Comp);
            return this;
        }

        public Entity RemoveDestroyMaterialEvent() {
            return RemoveComponent(GameplayComponentIds.DestroyMaterialEvent);
        }
    }
}
