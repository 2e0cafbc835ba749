/*
 * Carries a pick-gold event as a one-field component under GameplayComponentIds.PickGoldEvent,
 * pointing at a single entity.
 */
using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        public PickGoldEvent pickGoldEvent { get { return (PickGoldEvent)GetComponent(GameplayComponentIds.PickGoldEvent); } }
        public bool hasPickGoldEvent { get { return HasComponent(GameplayComponentIds.PickGoldEvent); } }

        /// <summary>
        /// Only one such event fits on an entity at a time, so raising another while one is pending
        /// needs Replace, which overwrites the stored entity.
        /// </summary>
        public Entity AddPickGoldEvent(Entity newEntity) {
            var Comp = this.CreateComponent<PickGoldEvent>(GameplayComponentIds.PickGoldEvent);
            Comp.Entity = newEntity;
            return AddComponent(GameplayComponentIds.PickGoldEvent, Comp);
        }

        public Entity ReplacePickGoldEvent(Entity newEntity) {
            var Comp = this.CreateComponent<PickGoldEvent>(GameplayComponentIds.PickGoldEvent);
            Comp.Entity = newEntity;
            ReplaceComponent(GameplayComponentIds.PickGoldEvent, Comp);
            return this;
        }

        /// <summary>
        /// Removing the event leaves the referenced entity itself as it is.
        /// </summary>
        public Entity RemovePickGoldEvent() {
            return RemoveComponent(GameplayComponentIds.PickGoldEvent);
        }
    }
}
