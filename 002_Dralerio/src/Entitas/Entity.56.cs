using Entitas;
using Dralerio.Event.Touch;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 3 overlaps levelSetting; only one of the two can be present.
        /// </summary>
        public ClickEvent clickEvent { get { return (ClickEvent)GetComponent(3); } }
        public bool hasClickEvent { get { return HasComponent(3); } }

        /// <summary>
        /// Stores a reference to the clicked entity, as given.
        /// </summary>
        public Entity AddClickEvent(Entity newEntity) {
            var Comp = this.CreateComponent<ClickEvent>(3);
            Comp.Entity = newEntity;
            return AddComponent(3, Comp);
        }

        /// <summary>
        /// Replacing pools the previous click event.
        /// </summary>
        public Entity ReplaceClickEvent(Entity newEntity) {
            var Comp = this.CreateComponent<ClickEvent>(3);
            Comp.Entity = newEntity;
            ReplaceComponent(3, Comp);
            return this;
        }

        public Entity RemoveClickEvent() {
            return RemoveComponent(3);
        }
    }
}
