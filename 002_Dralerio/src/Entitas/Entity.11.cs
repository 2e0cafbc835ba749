using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// This marker shares one static instance, so it must never hold per-entity data.
        /// </summary>
        static readonly Dralerio.Component.Material.CompleterComponent completerComponent = new Dralerio.Component.Material.CompleterComponent();

        public bool isCompleter {
            get { return HasComponent(8); }
            set {
                // Toggling to the current value is a no-op, avoiding the already-has and
                // does-not-have exceptions.
                if (value != isCompleter) {
                    if (value) {
                        AddComponent(8, completerComponent);
                    } else {
                        RemoveComponent(8);
                    }
                }
            }
        }

        public Entity IsCompleter(bool value) {
            isCompleter = value;
            return this;
        }
    }
}
