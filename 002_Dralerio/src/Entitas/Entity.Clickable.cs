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
            get { return HasComponent(GameplayComponentIds.Clickable); }
            set {
                // The value guard keeps repeated sets from throwing or sending events.
                if (value != isClickable) {
                    if (value) {
                        AddComponent(GameplayComponentIds.Clickable, clickableComponent);
                    } else {
                        RemoveComponent(GameplayComponentIds.Clickable);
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
