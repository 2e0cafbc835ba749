/*
 * Gives Entity typed access to the ClickEvent component in the GameplayComponentIds slot, which
 * carries one reference to another entity.
 */
using Entitas;
using Dralerio.Event.Touch;

namespace Entitas {
    public partial class Entity {
        public ClickEvent clickEvent { get { return (ClickEvent)GetComponent(GameplayComponentIds.ClickEvent); } }
        public bool hasClickEvent { get { return HasComponent(GameplayComponentIds.ClickEvent); } }

        /// <summary>
        /// The target entity is stored as passed, with no null check, and stays referenced even if
        /// that entity is later destroyed.
        /// </summary>
        public Entity AddClickEvent(Entity newEntity) {
            var Comp = this.CreateComponent<ClickEvent>(GameplayComponentIds.ClickEvent);
            Comp.Entity = newEntity;
            return AddComponent(GameplayComponentIds.ClickEvent, Comp);
        }

        /// <summary>
        /// Use this when a click may already be pending on this entity, since Add throws on a
        /// filled slot.
        /// </summary>
        public Entity ReplaceClickEvent(Entity newEntity) {
            var Comp = this.CreateComponent<ClickEvent>(GameplayComponentIds.ClickEvent);
            Comp.Entity = newEntity;
            ReplaceComponent(GameplayComponentIds.ClickEvent, Comp);
            return this;
        }

        public Entity RemoveClickEvent() {
            return RemoveComponent(GameplayComponentIds.ClickEvent);
        }
    }
}
