using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 32 holds the event; check hasPickGoldEvent first.
        /// </summary>
        public PickGoldEvent pickGoldEvent { get { return (PickGoldEvent)GetComponent(32); } }
        public bool hasPickGoldEvent { get { return HasComponent(32); } }

        /// <summary>
        /// Stores a reference to the gold entity, as given.
        /// </summary>
        public Entity AddPickGoldEvent(Entity newEntity) {
            var Comp = this.CreateComponent<PickGoldEvent>(32);
            Comp.Entity = newEntity;
            return AddComponent(32, Comp);
        }

        /// <summary>
        /// The old event is pooled after listeners run.
        /// </summary>
        public Entity ReplacePickGoldEvent(Entity newEntity) {
            var Comp = this.CreateComponent<PickGoldEvent>(32);
            Comp.Entity = newEntity;
            ReplaceComponent(32, Comp);
            return this;
        }

        public Entity RemovePickGoldEvent() {
            return RemoveComponent(32);
        }
    }
}
