/*
 * Warmable is a flag component with no data. isWarmable adds one shared static instance when set
 * true and removes it when set false, and IsWarmable wraps the setter for chaining.
 */
using Entitas;
using Dralerio.Component.Cooking;

namespace Entitas {
    public partial class Entity {
        static readonly Dralerio.Component.Cooking.WarmableComponent warmableComponent = new Dralerio.Component.Cooking.WarmableComponent();

        public bool isWarmable {
            get { return HasComponent(GameplayComponentIds.Warmable); }
            set {
                // A repeated set is skipped, so the component is never added twice or removed when
                // absent.
                if (value != isWarmable) {
                    if (value) {
                        AddComponent(GameplayComponentIds.Warmable, warmableComponent);
                    } else {
                        RemoveComponent(GameplayComponentIds.Warmable);
                    }
                }
            }
        }

        public Entity IsWarmable(bool value) {
            isWarmable = value;
            return this;
        }
    }
}
