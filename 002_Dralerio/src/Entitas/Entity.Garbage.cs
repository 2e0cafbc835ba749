/*
 * Treats Garbage as a flag component that isGarbage and IsGarbage switch on or off.
 */
using Entitas;
using Dralerio.Component.Equipment;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Every flagged entity receives this one static instance instead of a new component.
        /// </summary>
        static readonly Dralerio.Component.Equipment.GarbageComponent garbageComponent = new Dralerio.Component.Equipment.GarbageComponent();

        public bool isGarbage {
            get { return HasComponent(GameplayComponentIds.Garbage); }
            set {
                // Acting only on a change avoids a second add when the flag is already set and a
                // remove when the component is absent.
                if (value != isGarbage) {
                    if (value) {
                        AddComponent(GameplayComponentIds.Garbage, garbageComponent);
                    } else {
                        RemoveComponent(GameplayComponentIds.Garbage);
                    }
                }
            }
        }

        public Entity IsGarbage(bool value) {
            isGarbage = value;
            return this;
        }
    }
}
