/*
 * Marks an entity as a slot that can be occupied. It stores a flag and a reference to the
 * occupying entity under GameplayComponentIds.Occupable.
 */
using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public OccupableComponent occupable { get { return (OccupableComponent)GetComponent(GameplayComponentIds.Occupable); } }
        public bool hasOccupable { get { return HasComponent(GameplayComponentIds.Occupable); } }

        /// <summary>
        /// The flag and the entity are stored as given, with no check tying one to the other, so
        /// callers decide how they pair up.
        /// </summary>
        public Entity AddOccupable(bool newIsOccupied, Entity newOccupingEntity) {
            var Comp = this.CreateComponent<OccupableComponent>(GameplayComponentIds.Occupable);
            Comp.IsOccupied = newIsOccupied;
            Comp.OccupingEntity = newOccupingEntity;
            return AddComponent(GameplayComponentIds.Occupable, Comp);
        }

        /// <summary>
        /// Use Replace to change occupancy on an entity that already has this component, because
        /// Add expects the index to be empty.
        /// </summary>
        public Entity ReplaceOccupable(bool newIsOccupied, Entity newOccupingEntity) {
            var Comp = this.CreateComponent<OccupableComponent>(GameplayComponentIds.Occupable);
            Comp.IsOccupied = newIsOccupied;
            Comp.OccupingEntity = newOccupingEntity;
            ReplaceComponent(GameplayComponentIds.Occupable, Comp);
            return this;
        }

        public Entity RemoveOccupable() {
            return RemoveComponent(GameplayComponentIds.Occupable);
        }
    }
}
