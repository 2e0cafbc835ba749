/*
 * Exposes the field-less CompleterComponent as a boolean flag on Entity, through the
 * GameplayComponentIds slot.
 */
using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// One shared instance is added to every flagged entity, which works because the component
        /// has no fields.
        /// </summary>
        static readonly Dralerio.Component.Material.CompleterComponent completerComponent = new Dralerio.Component.Material.CompleterComponent();

        public bool isCompleter {
            get { return HasComponent(GameplayComponentIds.Completer); }
            set {
                // Setting the current value does nothing, so marking an entity twice cannot throw
                // on a filled slot.
                if (value != isCompleter) {
                    if (value) {
                        AddComponent(GameplayComponentIds.Completer, completerComponent);
                    } else {
                        RemoveComponent(GameplayComponentIds.Completer);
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
