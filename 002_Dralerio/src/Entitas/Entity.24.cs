using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 28 holds occupancy; a missing component throws on get.
        /// </summary>
        public OccupableComponent occupable { get { return (OccupableComponent)GetComponent(28); } }
        public bool hasOccupable { get { return HasComponent(28); } }

        /// <summary>
        /// The occupying entity is stored by reference; no check ties it to IsOccupied.
        /// </summary>
        public Entity AddOccupable(bool newIsOccupied, Entity newOccupingEntity) {
            var Comp = this.CreateComponent<OccupableComponent>(28);
            Comp.IsOccupied = newIsOccupied;
            Comp.OccupingEntity = newOccupingEntity;
            return AddComponent(28, Comp);
        }

        /// <summary>
        /// Replacing with a new instance lets listeners compare the old and new occupant.
        /// </summary>
        public Entity ReplaceOccupable(bool newIsOccupied, Entity newOccupingEntity) {
            var Comp = this.CreateComponent<OccupableComponent>(28);
            Comp.IsOccupied = newIsOccupied;
            Comp.OccupingEntity = newOccupingEntity;
            ReplaceComponent(28, Comp);
            return this;
        }

        public Entity RemoveOccupable() {
            return RemoveComponent(28);
        }
    }
}
