using Entitas;
using Dralerio.Component.Material.Compound;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 42 holds the soup; the getter throws when it is absent.
        /// </summary>
        public SoupComponent soup { get { return (SoupComponent)GetComponent(42); } }
        public bool hasSoup { get { return HasComponent(42); } }

        /// <summary>
        /// The flag is always assigned because a pooled SoupComponent keeps its last value.
        /// </summary>
        public Entity AddSoup(bool newHasSoup) {
            var Comp = this.CreateComponent<SoupComponent>(42);
            Comp.HasSoup = newHasSoup;
            return AddComponent(42, Comp);
        }

        /// <summary>
        /// Each replace uses a new instance, so OnComponentReplaced fires with distinct objects.
        /// </summary>
        public Entity ReplaceSoup(bool newHasSoup) {
            var Comp = this.CreateComponent<SoupComponent>(42);
            Comp.HasSoup = newHasSoup;
            ReplaceComponent(42, Comp);
            return this;
        }

        public Entity RemoveSoup() {
            return RemoveComponent(42);
        }
    }
}
