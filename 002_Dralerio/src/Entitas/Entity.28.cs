using Entitas;
using Dralerio.Component.Touch;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// One static marker is shared by every clickable entity.
        /// </summary>
        static readonly Dralerio.Component.Touch.ClickableComponent clickableComponent = new Dralerio.Component.Touch.ClickableComponent();

        public bool isClickable {
            // Slot 2 is Clickable's in the Gameplay pool; the game component's slot 2 is the Data
            // pool's, and an entity belongs to one pool.
            get { return HasComponent(2); }
            set {
                // The value guard keeps repeated sets from throwing or sending events.
                if (value != isClickable) {
                    if (value) {
                        AddComponent(2, clickableComponent);
                    } else {
                        RemoveComponent(2);
                    }
                }
            }
        }

        public Entity IsClickable(bool value) {
            isClickable = value;
            return this;
        }
    }
}
